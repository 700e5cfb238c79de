using System.Security.Policy;


namespace JalveVex.Olap.Licensing {
    /// <summary>
    /// Derived types must supply the agreement text.
    /// </summary>
    [ExcludeDocumentation]
    public abstract class LicenseHolder {
        #region Properties

        /// <summary>
        /// Gets license agreement. This property have to be overrided
        /// </summary>
        public abstract string LicenseAgreement { get;}
        #endregion
    }
}
