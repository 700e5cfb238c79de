using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Olap.Windows.Forms;

namespace JalveVex.Olap.Example
{
	/// <summary>
	/// The example window: a DataCubeGrid over a small sales table.
	/// </summary>
	public class ExampleForm : Form
	{
		#region Fields

		private DataCubeGrid grid;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the window with the sample cube in its grid.
		/// </summary>
		public ExampleForm()
		{
			grid = new DataCubeGrid();
			grid.Dock = DockStyle.Fill;
			grid.Source = CreateDataCube( CreateTable() );
			Controls.Add( grid );
			ClientSize = new Size( 900, 560 );
			Text = "JalveVex OLAP example";
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the grid of the window.
		/// </summary>
		public DataCubeGrid Grid
		{
			get
			{
				return grid;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds the sales records: every city of three regions, in each quarter of two years,
		/// for three products, with made-up amounts and quantities.
		/// </summary>
		public static DataTable CreateTable()
		{
			DataTable table = new DataTable( "Sales" );
			table.Columns.Add( "Region", typeof( string ) );
			table.Columns.Add( "City", typeof( string ) );
			table.Columns.Add( "Year", typeof( int ) );
			table.Columns.Add( "Quarter", typeof( string ) );
			table.Columns.Add( "Product", typeof( string ) );
			table.Columns.Add( "Amount", typeof( double ) );
			table.Columns.Add( "Quantity", typeof( double ) );

			string[][] cities = new string[][] {
				new string[] { "North", "Bergen", "Oslo", "Tromso" },
				new string[] { "South", "Naples", "Palermo", "Rome" },
				new string[] { "West", "Cork", "Dublin", "Galway" } };
			string[] products = new string[] { "Apples", "Pears", "Plums" };
			int n = 0;
			foreach ( string[] region in cities )
			{
				for ( int c = 1; c < region.Length; c++ )
				{
					for ( int year = 2023; year <= 2024; year++ )
					{
						for ( int quarter = 1; quarter <= 4; quarter++ )
						{
							foreach ( string product in products )
							{
								n++;
								double quantity = 5 + n * 7 % 20;
								table.Rows.Add( new object[] { region[ 0 ], region[ c ], year, "Q" + quarter, product, quantity * ( 2 + n % 3 ), quantity } );
							}
						}
					}
				}
			}
			return table;
		}

		/// <summary>
		/// Makes the cube: regions and cities down, years and quarters across, amount and
		/// quantity as facts, and the product left inactive.
		/// </summary>
		public static DataCube CreateDataCube( DataTable table )
		{
			DataCube cube = new DataCube();
			cube.Caption = "Sales";
			cube.YDimensions.Add( new Field( "Region", "Region" ) );
			cube.YDimensions.Add( new Field( "City", "City" ) );
			cube.XDimensions.Add( new Field( "Year", "Year" ) );
			cube.XDimensions.Add( new Field( "Quarter", "Quarter" ) );
			cube.Facts.Add( new Field( "Amount", "Amount" ) );
			cube.Facts.Add( new Field( "Quantity", "Quantity" ) );
			cube.InactiveFields.Add( new Field( "Product", "Product" ) );
			cube.DataSource = table;
			return cube;
		}

		#endregion
	}
}
