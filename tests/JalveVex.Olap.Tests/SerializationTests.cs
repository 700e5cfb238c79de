/*
 * Checks the XML that XSerializationManager writes and reads, and the cube's Layout text, Save and
 * Load built on it. RoundTrip writes a graph to a string, parses that text as an XmlDocument so a
 * test can inspect what was written, and reads the same text back into objects. The tests cover
 * defaults left out of the output, shared objects written once and referred to by id, forward
 * references, get-only collections filled in place, partial settings and unknown types.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using JalveVex.Olap.Serialization;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class SerializationTests
	{
		// The layout of the StyleSheetViewer sample (src/Windows/Forms/StyleSheetViewer.cs).
		private const string SampleLayout = @"<?xml version=""1.0"" encoding=""utf-16"" standalone=""yes""?><root type=""JalveVex.Olap.DataCubeSettings"" id=""1""><DataCubeLayout type=""JalveVex.Olap.DataCubeLayout"" id=""2""><InactiveFields type=""JalveVex.Olap.FieldsCollection"" id=""3"" /><XDimensions type=""JalveVex.Olap.FieldsCollection"" id=""4""><Item type=""JalveVex.Olap.Field"" Expression=""groupXDimension"" FieldType=""DimensionOnly"" Caption=""groupXDimension"" /><Item type=""JalveVex.Olap.Field"" Expression=""xDimension"" FieldType=""DimensionOnly"" Width=""50"" Caption=""xDimension"" /></XDimensions><YDimensions type=""JalveVex.Olap.FieldsCollection"" id=""5""><Item type=""JalveVex.Olap.Field"" Expression=""groupYDimension"" FieldType=""DimensionOnly"" Width=""85"" Caption=""groupYDimension"" /><Item type=""JalveVex.Olap.Field"" Expression=""yDimension"" FieldType=""DimensionOnly"" Width=""50"" Caption=""yDimension"" /></YDimensions><Facts type=""JalveVex.Olap.FieldsCollection"" id=""6""><Item type=""JalveVex.Olap.Field"" Expression=""fact"" FieldType=""FactOnly"" Width=""35"" Caption=""fact"" /></Facts></DataCubeLayout><StyleSheet type=""JalveVex.Olap.StyleSheet"" id=""7"" Name=""""><OddRowFactStyle type=""JalveVex.Olap.CellStyle"" id=""8"" /><TotalStyle type=""JalveVex.Olap.CellStyle"" id=""9"" /><EvenRowFactStyle type=""JalveVex.Olap.CellStyle"" id=""10"" /><FieldCaptionStyle type=""JalveVex.Olap.CellStyle"" id=""11"" /><MainTotalStyle type=""JalveVex.Olap.CellStyle"" id=""12"" /><TableCaptionStyle type=""JalveVex.Olap.CellStyle"" id=""13"" /><XDimensionStyle type=""JalveVex.Olap.CellStyle"" id=""14"" /><GroupTotalStyle type=""JalveVex.Olap.CellStyle"" id=""15"" /><YDimensionStyle type=""JalveVex.Olap.CellStyle"" id=""16"" /></StyleSheet></root>";

		/// <summary>
		/// Returns the object read back and, through root, the document element of the written
		/// text; both come from one string, so what a test sees in the XML is what was read.
		/// </summary>
		private static object RoundTrip( object graph, out XmlElement root )
		{
			StringBuilder text = new StringBuilder();
			XSerializationManager.Write( graph, new StringWriter( text ) );
			XmlDocument document = new XmlDocument();
			document.LoadXml( text.ToString() );
			root = document.DocumentElement;
			return XSerializationManager.Read( new StringReader( text.ToString() ) );
		}

		[Fact]
		public void SampleLayoutReadsIntoTheCubeAndTheCubesLayoutReadsBack()
		{
			DataCube cube = new DataCube();
			// The first X dimension has no Width attribute in the text, so it keeps the default
			// 100.
			cube.Layout = SampleLayout;
			Assert.Equal( "groupXDimension", cube.XDimensions[ 0 ].Caption );
			Assert.Equal( 100, cube.XDimensions[ 0 ].Width );
			Assert.Equal( FieldType.DimensionOnly, cube.XDimensions[ 0 ].FieldType );
			Assert.Equal( 50, cube.XDimensions[ 1 ].Width );
			Assert.Equal( "groupYDimension", cube.YDimensions[ 0 ].Caption );
			Assert.Equal( 85, cube.YDimensions[ 0 ].Width );
			Assert.Equal( "yDimension", cube.YDimensions[ 1 ].Expression );
			Assert.Equal( FieldType.FactOnly, cube.Facts[ 0 ].FieldType );
			Assert.Equal( 35, cube.Facts[ 0 ].Width );
			Assert.Empty( cube.InactiveFields );

			// The cube's own Layout text is a whole document that another cube reads.
			string layout = cube.Layout;
			// The getter writes a full document: declaration, then a DataCubeSettings root with id
			// 1.
			Assert.StartsWith( "<?xml version=\"1.0\" encoding=\"utf-16\" standalone=\"yes\"?><root type=\"JalveVex.Olap.DataCubeSettings\" id=\"1\">", layout );
			DataCube copy = new DataCube();
			copy.Layout = layout;
			Assert.Equal( 85, copy.YDimensions[ 0 ].Width );
			Assert.Equal( "fact", copy.Facts[ 0 ].Caption );
		}

		[Fact]
		public void FieldsRoundTripAndLeaveDefaultsOut()
		{
			Field fact = new Field( "Max of b", "b * 2" );
			fact.FieldType = FieldType.FactOnly;
			fact.Width = 35;
			fact.SortOrder = SortOrder.Descending;
			fact.Aggregate = new AggregateFunctionFactory.Max();
			fact.ShowPercent = true;
			fact.ShowProgress = true;
			FieldsCollection fields = new FieldsCollection();
			fields.Add( new Field( "plain", "a" ) );
			fields.Add( fact );

			XmlElement root;
			FieldsCollection read = (FieldsCollection) RoundTrip( fields, out root );

			// An item has no id; a default field writes only its texts, and the default Sum nothing.
			XmlElement item = (XmlElement) root.ChildNodes[ 0 ];
			Assert.Equal( "Item", item.Name );
			// The three attributes are type, Caption and Expression; every other setting is left
			// out at its default.
			Assert.Equal( 3, item.Attributes.Count );
			Assert.Equal( "plain", item.GetAttribute( "Caption" ) );
			Assert.Equal( "a", item.GetAttribute( "Expression" ) );
			Assert.False( item.HasChildNodes );

			Assert.Equal( 2, read.Count );
			// Omitted values read back as defaults: Width 100 and a Sum aggregate.
			Assert.Equal( 100, read[ 0 ].Width );
			Assert.IsType<AggregateFunctionFactory.Sum>( read[ 0 ].Aggregate );
			Field f = read[ 1 ];
			Assert.Equal( "Max of b", f.Caption );
			Assert.Equal( "b * 2", f.Expression );
			Assert.Equal( FieldType.FactOnly, f.FieldType );
			Assert.Equal( 35, f.Width );
			Assert.Equal( SortOrder.Descending, f.SortOrder );
			Assert.IsType<AggregateFunctionFactory.Max>( f.Aggregate );
			Assert.True( f.ShowPercent );
			Assert.True( f.ShowProgress );
		}

		[Fact]
		public void StylesAndBordersRoundTripAndLeaveDefaultsOut()
		{
			StyleSheet sheet = new StyleSheet();
			CellStyle style = sheet.TotalStyle;
			// Each TotalStyle property is moved off its default, so one that was not written would
			// read back as the default and fail its assert.
			style.Font = new Font( "Arial", 12, FontStyle.Bold );
			style.ForeColor = Color.Red;
			style.BackColor = Color.FromArgb( 10, 20, 30 );
			// An alpha of 128 checks that the alpha channel is kept as well as the color.
			style.GradientBackColor = Color.FromArgb( 128, 1, 2, 3 );
			style.Gradient = Gradient.Horizontal;
			style.ProgressBarColor = Color.Green;
			style.ContentAlignment = ContentAlignment.TopLeft;
			sheet.DimensionBorder = new CellBorder( Color.Red, Color.Blue );
			sheet.FactBorder = new CellBorder( Color.Red, Color.Blue );

			XmlElement root;
			StyleSheet read = (StyleSheet) RoundTrip( sheet, out root );

			CellStyle s = read.TotalStyle;
			Assert.Equal( style.Font.Name, s.Font.Name );
			Assert.Equal( 12, s.Font.Size );
			Assert.Equal( FontStyle.Bold, s.Font.Style );
			Assert.Equal( Color.Red, s.ForeColor );
			Assert.Equal( Color.FromArgb( 10, 20, 30 ), s.BackColor );
			Assert.Equal( Color.FromArgb( 128, 1, 2, 3 ), s.GradientBackColor );
			Assert.Equal( Gradient.Horizontal, s.Gradient );
			Assert.Equal( Color.Green, s.ProgressBarColor );
			Assert.Equal( ContentAlignment.TopLeft, s.ContentAlignment );
			Assert.Equal( Color.Red, read.FactBorder.HorizontalLineColor );
			Assert.Equal( Color.Blue, read.DimensionBorder.VerticalLineColor );
			// Equal borders are two objects, not one object and a reference.
			Assert.NotSame( read.DimensionBorder, read.FactBorder );

			// A fresh sheet is written to see what defaults leave out: no border elements and none
			// of the listed TotalStyle attributes.
			RoundTrip( new StyleSheet(), out root );
			Assert.Null( root[ "FactBorder" ] );
			Assert.Null( root[ "DimensionBorder" ] );
			// GetAttribute gives an empty string for an empty Name and for a missing one alike, so
			// this only checks that no other name is written.
			Assert.Equal( "", root.GetAttribute( "Name" ) );
			foreach ( string name in new string[] { "ForeColor", "BackColor", "GradientBackColor", "Gradient", "ProgressBarColor", "ContentAlignment" } )
			{
				Assert.False( root[ "TotalStyle" ].HasAttribute( name ), name );
			}
		}

		[Fact]
		public void APartLeftOutStaysOutThroughStreamsAndFiles()
		{
			DataCube cube = new DataCube();
			cube.Layout = SampleLayout;
			MemoryStream stream = new MemoryStream();
			// Layout mode writes only the layout, so loading keeps the target's own StyleSheet
			// object while its X dimensions become the sample's two.
			cube.Save( stream, DataCubeSettings.UpdateMode.Layout );
			stream.Position = 0;
			DataCube target = new DataCube();
			StyleSheet own = target.StyleSheet;
			target.Load( stream );
			Assert.Same( own, target.StyleSheet );
			Assert.Equal( 2, target.XDimensions.Count );

			DataCubeSettings settings = new DataCubeSettings();
			// Only the style sheet is copied into the settings; DataCubeLayout stays unset and
			// reads back as null.
			settings.Update( cube, DataCubeSettings.UpdateMode.StyleSheet );
			string path = Path.GetTempFileName();
			try
			{
				// A longer old file is replaced, not overwritten in part.
				File.WriteAllText( path, new string( ' ', 5000 ) + "<old/>" );
				// Had the write kept the old file length, leftover spaces and '<old/>' would
				// follow the new document.
				XSerializationManager.Write( settings, path );
				DataCubeSettings read = (DataCubeSettings) XSerializationManager.Read( path );
				Assert.Null( read.DataCubeLayout );
				Assert.NotNull( read.StyleSheet.TotalStyle );
			}
			finally
			{
				File.Delete( path );
			}
		}

		public class Holder
		{
			/// <summary>
			/// Created with the object and exposed without a setter, so the reader has to add items
			/// to this instance.
			/// </summary>
			private FieldsCollection fields = new FieldsCollection();

			[XSerializable]
			public FieldsCollection Fields { get { return fields; } }
		}

		[Fact]
		public void ReferencesReadOnlyListsAndUnknownTypes()
		{
			// A style used twice is written once, then by its id, and is read back as one object.
			StyleSheet sheet = new StyleSheet();
			// Both slots now hold one CellStyle object.
			sheet.TotalStyle = sheet.MainTotalStyle;
			sheet.MainTotalStyle.ForeColor = Color.Red;
			XmlElement root;
			StyleSheet read = (StyleSheet) RoundTrip( sheet, out root );
			Assert.Same( read.TotalStyle, read.MainTotalStyle );
			Assert.NotSame( read.TotalStyle, read.GroupTotalStyle );
			Assert.Equal( Color.Red, read.TotalStyle.ForeColor );

			// A reference to an object not read yet is set once the object is read.
			FieldsCollection fields = (FieldsCollection) XSerializationManager.Read( new StringReader(
				"<root type='JalveVex.Olap.FieldsCollection' id='1'><Item type='JalveVex.Olap.Field'><Aggregate id='2'/></Item>" +
				"<Item type='JalveVex.Olap.Field'><Aggregate type='JalveVex.Olap.AggregateFunctionFactory+Max' id='2'/></Item></root>" ) );
			// The first Item's Aggregate has only id 2 and no type; once the second Item defines
			// id 2 as Max, both fields get that one object.
			Assert.IsType<AggregateFunctionFactory.Max>( fields[ 0 ].Aggregate );
			Assert.Same( fields[ 1 ].Aggregate, fields[ 0 ].Aggregate );

			// A list without a setter is filled in place.
			Holder holder = (Holder) XSerializationManager.Read( new StringReader( "<root type='" + typeof( Holder ).FullName +
				", JalveVex.Olap.Tests' id='1'><Fields type='JalveVex.Olap.FieldsCollection' id='2'><Item type='JalveVex.Olap.Field' Caption='c'/></Fields></root>" ) );
			// The type name is qualified with the test assembly, where Holder lives; Fields has no
			// setter, so its Item is added to the existing collection.
			Assert.Equal( "c", holder.Fields[ 0 ].Caption );

			// An unknown type name fails with TypeLoadException rather than being skipped.
			Assert.Throws<TypeLoadException>( () => XSerializationManager.Read( new StringReader( "<root type='JalveVex.Olap.NoSuchType' id='1'/>" ) ) );
		}
	}
}
