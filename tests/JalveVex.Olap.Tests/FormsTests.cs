using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JalveVex.Olap;
using JalveVex.Olap.Example;
using JalveVex.Olap.Windows.Forms;
using Xunit;

// Mono's WinForms and printing fill static tables (drives, printers) without locks, so test classes run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace JalveVex.Olap.Tests
{
	public class FormsTests
	{
		private static Control Find( Control parent, string name )
		{
			return parent.Controls.Find( name, true )[ 0 ];
		}

		/// <summary>Y = [Group, Name], one fact; the values 1, 2, 4, 8 keep every total distinct.</summary>
		private static DataCube CreateCube()
		{
			DataTable table = new DataTable();
			table.Columns.Add( "Group", typeof( string ) );
			table.Columns.Add( "Name", typeof( string ) );
			table.Columns.Add( "Value", typeof( double ) );
			table.Rows.Add( new object[] { "g1", "b", 1.0 } );
			table.Rows.Add( new object[] { "g1", "a", 2.0 } );
			table.Rows.Add( new object[] { "g2", "c", 4.0 } );
			table.Rows.Add( new object[] { "g2", "a", 8.0 } );
			DataCube cube = new DataCube();
			cube.YDimensions.Add( new Field( "Group", "Group" ) );
			cube.YDimensions.Add( new Field( "Name", "Name" ) );
			cube.Facts.Add( new Field( "Value", "Value" ) );
			cube.DataSource = table;
			return cube;
		}

		private static double GrandTotal( DataCube cube )
		{
			return cube.PivotTable.GetFactValue( cube.PivotTable.YRoot, cube.PivotTable.XRoot, cube.Facts[ 0 ] );
		}

		[Fact]
		public void ExampleFormOpensWithItsPivot()
		{
			Exception error = null;
			ThreadExceptionEventHandler record = delegate( object sender, ThreadExceptionEventArgs e ) { error = e.Exception; };
			Application.ThreadException += record;
			try
			{
				using ( ExampleForm form = new ExampleForm() )
				{
					form.Show();
					Application.DoEvents();
					DataCube cube = form.Grid.Source;
					Assert.Equal( 2, cube.XDimensions.Count );
					Assert.Equal( 2, cube.YDimensions.Count );
					Assert.Equal( 2, cube.Facts.Count );
					Assert.Equal( 1, cube.InactiveFields.Count );
					double amount = 0;
					foreach ( DataRow row in ( (DataTable) cube.DataSource ).Rows )
					{
						amount += (double) row[ "Amount" ];
					}
					Assert.Equal( amount, GrandTotal( cube ) );

					// The paint after a recalculation builds the pivot, and the grid then resets its
					// caption scroll bars from inside that paint.
					cube.Recalculate();
					form.Refresh();
					Application.DoEvents();
				}
			}
			finally
			{
				Application.ThreadException -= record;
			}
			Assert.Null( error );
		}

		[Fact]
		public void ExampleFormOpensAFileSavedInEachMode()
		{
			Exception error = null;
			ThreadExceptionEventHandler record = delegate( object sender, ThreadExceptionEventArgs e ) { error = e.Exception; };
			Application.ThreadException += record;
			string path = Path.GetTempFileName();
			try
			{
				using ( ExampleForm form = new ExampleForm() )
				{
					form.Show();
					Application.DoEvents();
					DataCube cube = form.Grid.Source;
					string original = cube.Layout;
					foreach ( DataCubeSettings.UpdateMode mode in new DataCubeSettings.UpdateMode[] { DataCubeSettings.UpdateMode.Layout, DataCubeSettings.UpdateMode.StyleSheet, DataCubeSettings.UpdateMode.Both } )
					{
						// The file holds the product as a row and red totals; the grid then shows the original again.
						Field product = cube.InactiveFields[ "Product" ];
						cube.InactiveFields.Remove( product );
						cube.YDimensions.Add( product );
						cube.StyleSheet.TotalStyle.ForeColor = Color.Red;
						cube.Save( path, mode );
						cube.Layout = original;
						form.Refresh();
						Application.DoEvents();

						cube.Load( path );
						form.Refresh();
						Application.DoEvents();
						Assert.Equal( mode != DataCubeSettings.UpdateMode.StyleSheet, cube.YDimensions[ "Product" ] != null );
						Assert.Equal( mode != DataCubeSettings.UpdateMode.Layout, cube.StyleSheet.TotalStyle.ForeColor == Color.Red );
						Assert.Null( error );
						cube.Layout = original;
					}
				}
			}
			finally
			{
				Application.ThreadException -= record;
				File.Delete( path );
			}
		}

		[Fact]
		public void DesignerVerbOpensTheWizardWithBothPagesAndSetsTheLayout()
		{
			using ( DesignSurface surface = new DesignSurface( typeof( Form ) ) )
			{
				IDesignerHost host = (IDesignerHost) surface.GetService( typeof( IDesignerHost ) );
				DataCube cube = CreateCube();
				host.Container.Add( cube, "dataCube1" );
				string changed = null;
				( (IComponentChangeService) host.GetService( typeof( IComponentChangeService ) ) ).ComponentChanged += delegate( object sender, ComponentChangedEventArgs e ) { changed = e.Member.Name; };
				DesignerVerb verb = host.GetDesigner( cube ).Verbs[ 0 ];
				Assert.Equal( "Wizard", verb.Text );

				// The wizard is modal: a timer changes a field and a style in it, then closes it.
				bool accept = true;
				int pages = 0;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach ( Form wizard in Application.OpenForms )
					{
						if ( wizard is DataCubeWizard && wizard.Visible )
						{
							timer.Stop();
							pages = ( (TabControl) Find( wizard, "tabControl" ) ).TabPages.Count;
							( (ListBox) Find( Find( wizard, "factsFields" ), "fieldsList" ) ).SelectedIndex = 0;
							Find( wizard, "captionTextBox" ).Text = accept ? "Sum" : "Other";
							ListBox properties = (ListBox) Find( wizard, "propertiesListBox" );
							properties.SelectedIndex = properties.FindStringExact( "TotalStyle" );
							object style = ( (PropertyGrid) Find( wizard, "propertyGrid" ) ).SelectedObject;
							TypeDescriptor.GetProperties( style )[ "ForeColor" ].SetValue( style, accept ? Color.Red : Color.Blue );
							( (System.Windows.Forms.Button) Find( wizard, accept ? "okButton" : "cancelButton" ) ).PerformClick();
							return;
						}
					}
				};
				timer.Start();
				verb.Invoke();
				Assert.Equal( 2, pages );
				Assert.Equal( "Layout", changed );
				Assert.Equal( "Sum", cube.Facts[ 0 ].Caption );
				Assert.Equal( Color.Red, cube.StyleSheet.TotalStyle.ForeColor );

				accept = false;
				changed = null;
				timer.Start();
				verb.Invoke();
				Assert.Null( changed );
				Assert.Equal( "Sum", cube.Facts[ 0 ].Caption );
				Assert.Equal( Color.Red, cube.StyleSheet.TotalStyle.ForeColor );
			}
		}

		[Fact]
		public void MovesFollowTheRulesFromTheMenuAndByCall()
		{
			DataCube cube = CreateCube();
			Field group = cube.YDimensions[ 0 ];
			Field name = cube.YDimensions[ 1 ];
			Field value = cube.Facts[ 0 ];
			Field dimensionOnly = new Field( "D", "Group" );
			dimensionOnly.FieldType = FieldType.DimensionOnly;
			cube.InactiveFields.Add( dimensionOnly );
			using ( DataCubeGrid grid = new DataCubeGrid() )
			{
				grid.Source = cube;
				// The only fact stays a fact; a dimension-only field never becomes one.
				Assert.False( grid.CanMoveToXDimension( value ) );
				Assert.False( grid.CanMoveToIgnore( value ) );
				Assert.False( grid.CanMoveToFact( dimensionOnly ) );
				Assert.True( grid.CanMoveToXDimension( dimensionOnly ) );

				FieldCaptionContextMenu menu = new FieldCaptionContextMenu( grid );
				menu.FieldCaption = new FieldCaption( grid, group );
				MenuItem moveToRows = menu.MenuItems[ 9 ], moveToColumns = menu.MenuItems[ 10 ];
				Assert.False( moveToRows.Enabled );
				moveToColumns.PerformClick();
				Assert.Same( group, cube.XDimensions[ 0 ] );
				Assert.Same( name, cube.YDimensions[ 0 ] );
				Assert.Equal( 15.0, GrandTotal( cube ) );

				// The last dimension may not leave while the other axis has none.
				grid.MoveToOther( new FieldCaption( grid, group ), 0 );
				Assert.Same( group, cube.InactiveFields[ 0 ] );
				Assert.False( grid.CanMoveToIgnore( name ) );
				Assert.False( grid.CanMoveToFact( name ) );
				Assert.Throws<InvalidOperationException>( () => grid.MoveToOther( new FieldCaption( grid, name ), 0 ) );
				grid.MoveToXDimension( new FieldCaption( grid, dimensionOnly ), 0 );
				Assert.True( grid.CanMoveToIgnore( name ) );
			}
		}

		[Fact]
		public void CaptionDragOverAndDropActOnlyOnTheBarUnderThePointer()
		{
			DataCube cube = CreateCube();
			for ( int i = 0; i < 5; i++ )
			{
				cube.XDimensions.Add( new Field( "X" + i, "Group" ) );
				cube.InactiveFields.Add( new Field( "I" + i, "Name" ) );
			}
			using ( Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point( 400, 200 ), ClientSize = new Size( 500, 400 ) } )
			{
				DataCubeGrid grid = new DataCubeGrid { Dock = DockStyle.Fill, Source = cube };
				form.Controls.Add( grid );
				form.Show();
				Application.DoEvents();
				Control panel = Find( grid, "gridPanel" );
				Func<string, Field, Point, DragEventArgs> raise = delegate( string handler, Field field, Point point )
				{
					Point screen = panel.PointToScreen( point );
					DragEventArgs e = new DragEventArgs( new DataObject( new FieldCaption( grid, field ) ), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.None );
					typeof( Control ).GetMethod( handler, BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( panel, new object[] { e } );
					return e;
				};

				// Over the inactive bar of a window away from the screen's left edge a drop is allowed.
				Assert.Equal( DragDropEffects.Move, raise( "OnDragOver", cube.XDimensions[ 0 ], new Point( 100, 10 ) ).Effect );

				// A bar scrolled four captions takes no drop below every caption row.
				Point below = new Point( 200, panel.Height - 30 );
				( (ScrollBar) Find( grid, "xCaptionshScrollBar" ) ).Value = 4;
				raise( "OnDragDrop", cube.InactiveFields[ 0 ], below );
				Assert.Equal( "I0", cube.InactiveFields[ 0 ].Caption );
				( (ScrollBar) Find( grid, "xCaptionshScrollBar" ) ).Value = 0;
				( (ScrollBar) Find( grid, "otherhCaptionsScrollBar" ) ).Value = 4;
				raise( "OnDragDrop", cube.XDimensions[ 0 ], below );
				Assert.Equal( "X0", cube.XDimensions[ 0 ].Caption );
				Assert.Equal( 5, cube.InactiveFields.Count );
			}
		}

		[Fact]
		public void SortButtonTogglesTheOrder()
		{
			DataCube cube = CreateCube();
			Field group = cube.YDimensions[ 0 ];
			using ( DataCubeGrid grid = new DataCubeGrid() )
			{
				grid.Source = cube;
				FieldCaption caption = new FieldCaption( grid, group );
				caption.Size = new Size( 120, 20 );
				FieldCaptionContextMenu menu = new FieldCaptionContextMenu( grid );
				// The filter button sits rightmost (x 104..117), the sort button left of it.
				Point sortButton = new Point( 90, 8 );

				caption.OnClick( sortButton );
				Assert.Equal( SortOrder.Descending, group.SortOrder );
				Assert.Equal( "g2", cube.PivotTable.YRoot.ChildItems[ 0 ].Value );
				menu.FieldCaption = caption;
				Assert.True( menu.MenuItems[ 0 ].Enabled );
				Assert.False( menu.MenuItems[ 1 ].Enabled );

				caption.OnClick( sortButton );
				Assert.Equal( SortOrder.Ascending, group.SortOrder );
				Assert.Equal( "g1", cube.PivotTable.YRoot.ChildItems[ 0 ].Value );
				menu.FieldCaption = caption;
				Assert.False( menu.MenuItems[ 0 ].Enabled );
				Assert.True( menu.MenuItems[ 1 ].Enabled );
			}
		}

		[Fact]
		public void FilterDialogFiltersOutTheUncheckedValues()
		{
			DataCube cube = CreateCube();
			Field name = cube.YDimensions[ 1 ];
			FieldItem g1 = cube.PivotTable.YRoot.ChildItems[ 0 ];
			g1.Collapsed = true;
			using ( FilterDialog dialog = new FilterDialog() )
			{
				// The dialog is modal: each pass reads the list, changes one check and accepts.
				CheckedListBox list = (CheckedListBox) Find( dialog, "valuesListBox" );
				string items = null;
				bool[] shownChecked = null;
				bool check = false;
				dialog.VisibleChanged += delegate
				{
					if ( !dialog.Visible )
					{
						return;
					}
					items = String.Join( ",", new string[] { (string) list.Items[ 0 ], (string) list.Items[ 1 ], (string) list.Items[ 2 ] } );
					shownChecked = new bool[] { list.GetItemChecked( 0 ), list.GetItemChecked( 1 ), list.GetItemChecked( 2 ) };
					list.SetItemChecked( 1, check );
					( (System.Windows.Forms.Button) Find( dialog, "okButton" ) ).PerformClick();
				};
				dialog.Show( cube.GetDataSite(), name, cube );
				Assert.Equal( "b,a,c", items );
				Assert.IsType<Filter>( name.Filter );
				Assert.Equal( 5.0, GrandTotal( cube ) );
				Assert.True( cube.PivotTable.YRoot.ChildItems[ 0 ].Collapsed );

				check = true;
				dialog.Show( cube.GetDataSite(), name, cube );
				Assert.Equal( new bool[] { true, false, true }, shownChecked );
				Assert.Same( EmptyFilter.Filter, name.Filter );
				Assert.Equal( 15.0, GrandTotal( cube ) );
			}
		}

		[Fact]
		public void AutoFormatOffersThePredefinedSheets()
		{
			StyleSheet[] styles = StyleSheet.GetStyles();
			Assert.True( styles.Length >= 3 );
			foreach ( StyleSheet style in styles )
			{
				Assert.NotEqual( "", style.Name );
				Assert.NotEqual( Color.White, style.FieldCaptionStyle.BackColor );
			}
			using ( AutoFormatDialog dialog = new AutoFormatDialog() )
			{
				Assert.Equal( styles[ 0 ].Name, dialog.StyleSheet.Name );
			}
		}

		[Fact]
		public void FieldEditorWritesTheFieldAndReportsChanges()
		{
			Field a = new Field( "A", "a" );
			Field b = new Field( "B", "b" );
			int changes = 0;
			using ( FieldEditorControl editor = new FieldEditorControl() )
			{
				editor.PropertyChanged += delegate { changes++; };
				Assert.False( editor.Enabled );

				editor.Field = a;
				Assert.True( editor.Enabled );
				Assert.Equal( "A", Find( editor, "captionTextBox" ).Text );

				// Lists write at once; typed text waits for UpdateField or the next field.
				( (ComboBox) Find( editor, "aggregateComboBox" ) ).SelectedIndex = 1;
				Assert.IsType<AggregateFunctionFactory.Count>( a.Aggregate );
				Assert.Equal( 1, changes );
				Find( editor, "captionTextBox" ).Text = "A2";
				Assert.Equal( "A", a.Caption );
				editor.UpdateField();
				Assert.Equal( "A2", a.Caption );
				Assert.Equal( 2, changes );
				editor.UpdateField();
				Assert.Equal( 2, changes );

				Find( editor, "expressionTextBox" ).Text = "a + 1";
				editor.Field = b;
				Assert.Equal( "a + 1", a.Expression );
				Assert.Equal( "b", Find( editor, "expressionTextBox" ).Text );
				Assert.Equal( "b", b.Expression );

				editor.Field = null;
				Assert.False( editor.Enabled );
				Assert.Equal( "", Find( editor, "captionTextBox" ).Text );
				Assert.Equal( "B", b.Caption );
			}
		}
	}
}
