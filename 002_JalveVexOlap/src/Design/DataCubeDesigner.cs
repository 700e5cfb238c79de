using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using JalveVex.Olap.Windows.Forms;

namespace JalveVex.Olap.Design
{
	/// <summary>
	/// The designer of <see cref="DataCube"/>: its one verb opens <see cref="DataCubeWizard"/> with
	/// the layout and style sheet pages, so a cube is set up at design time.
	/// </summary>
	public class DataCubeDesigner : ComponentDesigner
	{
		#region Properties

		/// <summary>
		/// The wizard verb, captioned as the grid's wizard button.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				string text = Localization.Language.CurrentLanguage.GetString( "CommonDialog", "Wizard", "Wizard" );
				return new DesignerVerbCollection( new DesignerVerb[] { new DesignerVerb( text, new EventHandler( OnWizard ) ) } );
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens the wizard on the cube's layout and data; on OK the cube's Layout is set through its
		/// property descriptor, so the designer host records the change.
		/// </summary>
		private void OnWizard( object sender, EventArgs e )
		{
			DataCube dataCube = (DataCube) Component;
			using ( DataCubeWizard wizard = new DataCubeWizard() )
			{
				wizard.DataCubeSettings = dataCube.Layout;
				wizard.DataSite = dataCube.GetDataSite();
				if ( wizard.ShowDialog() == DialogResult.OK )
				{
					TypeDescriptor.GetProperties( dataCube )[ "Layout" ].SetValue( dataCube, wizard.DataCubeSettings );
				}
			}
		}

		#endregion
	}
}
