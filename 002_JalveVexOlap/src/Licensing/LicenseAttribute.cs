using System;

namespace JalveVex.Olap.Licensing {
    /// <summary>
    /// An assembly-level attribute that stores the four values as given, without checks.
    /// AttributeUsage leaves AllowMultiple false, so an assembly can carry only one.
    /// </summary>
    [ExcludeDocumentation]
    [System.AttributeUsage(System.AttributeTargets.Assembly)]
    public class LicenseAttribute : System.Attribute {
        #region Fields

        private string licenseName;
        private string productName;
        private string licenseKey;
        private System.Type licenseHolder;

        #endregion

        public LicenseAttribute(string licenseName, string productName, System.Type licenseHolder, string licenseKey) {
            this.licenseName = licenseName;
            this.productName = productName;
            this.licenseHolder = licenseHolder;
            this.licenseKey = licenseKey;
        }

        #region Properties

        /// <summary>
        /// Gets license name.
        /// </summary>
        public string LicenseName {
            get { return licenseName;}
        }

        /// <summary>
        /// Gets script corresponding to product, that includes control.
        /// </summary>
        public string ProductName {
            get { return productName; }
        }

        /// <summary>
        /// Gets key for licensing of the control.
        /// </summary>
        public string LicenseKey {
            get { return licenseKey; }
        }

        /// <summary>
        /// Gets type with license.
        /// </summary>
        public System.Type LicenseHolder {
            get { return licenseHolder; }
        }
        #endregion
    }
}
