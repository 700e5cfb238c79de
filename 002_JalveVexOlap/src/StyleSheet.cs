using System;
using System.ComponentModel;
using System.Reflection;

using JalveVex.Olap.Serialization;

namespace JalveVex.Olap
{
	/// <summary>
	/// Represents the style sheet.
	/// </summary>
	public class StyleSheet
	{
		/// <summary>Serialization support.</summary>
		[XSerializable]
		[ Browsable( false ) ]
		public string Name { get { return name; } set { name = value; } }

		string name = "";

		/// <summary>Gets or sets the style for dimension labels in X axis.</summary>
		[XSerializable]
		public CellStyle XDimensionStyle { get { return xDimensionStyle; } set { xDimensionStyle = value; } }
		CellStyle xDimensionStyle = new CellStyle();

		/// <summary>Gets or sets the style for dimension labels in  Y axis.</summary>
		[XSerializable]
		public CellStyle YDimensionStyle { get { return yDimensionStyle; } set { yDimensionStyle = value; } }
		CellStyle yDimensionStyle = new CellStyle();

		/// <summary>Gets or sets the style for fact table cells in rows with even numbers.</summary>
		[XSerializable]
		public CellStyle EvenRowFactStyle { get { return evenRowfactStyle; } set { evenRowfactStyle = value; } }
		CellStyle evenRowfactStyle = new CellStyle();

		/// <summary>Gets or sets the style for fact table cells in rows with odd numbers.</summary>
		[XSerializable]
		public CellStyle OddRowFactStyle { get { return oddRowfactStyle; } set { oddRowfactStyle = value; } }
		CellStyle oddRowfactStyle = new CellStyle();

		/// <summary>Gets or sets the style for group total cells.</summary>
		[XSerializable]
		public CellStyle GroupTotalStyle { get { return groupTotalStyle; } set { groupTotalStyle = value; } }
		CellStyle groupTotalStyle = new CellStyle();

		/// <summary>Gets or sets the style for total cells.</summary>
		[XSerializable]
		public CellStyle TotalStyle { get { return totalStyle; } set { totalStyle = value; } }
		CellStyle totalStyle = new CellStyle();

		/// <summary>Gets or sets the style for grand total cells.</summary>
		[XSerializable]
		public CellStyle MainTotalStyle { get { return mainTotalStyle; } set { mainTotalStyle = value; } }
		CellStyle mainTotalStyle = new CellStyle();

		/// <summary>Gets or sets the style for field captions.</summary>
		[XSerializable]
		public CellStyle FieldCaptionStyle { get { return fieldCaptionStyle; } set { fieldCaptionStyle = value; } }
		CellStyle fieldCaptionStyle = new CellStyle();

		/// <summary>Gets or sets the style for table caption.</summary>
		[XSerializable]
		public CellStyle TableCaptionStyle { get { return tableCaptionStyle; } set { tableCaptionStyle = value; } }
		CellStyle tableCaptionStyle = new CellStyle();

		/// <summary>Gets or sets the style for dimension cells border.</summary>
		[XSerializable]
		public CellBorder DimensionBorder
		{
			get { return dimensionBorder; }
			set
			{
				// Null is rejected here so the ShouldSerialize check and readers of the border
				// never see a null value.
				if ( value == null )
					throw new ArgumentNullException( "DimensionBorder" );

				dimensionBorder = value;
			}
		}
		/// <summary>
		/// A new CellBorder is used as the default, and ShouldSerializeDimensionBorder compares
		/// against CellBorder.Black, so the two are expected to be equal to skip writing an
		/// unchanged border.
		/// </summary>
		CellBorder dimensionBorder = new CellBorder();

		[ ExcludeDocumentation ]
		public bool ShouldSerializeDimensionBorder()
		{
			return !CellBorder.Black.Equals( dimensionBorder );
		}

		/// <summary>Gets or sets the style for fact table cells border.</summary>
		[XSerializable]
		public CellBorder FactBorder
		{
			get { return factBorder; }
			set
			{
				if ( value == null )
					throw new ArgumentNullException( "FactBorder" );

				factBorder = value;
			}
		}
		CellBorder factBorder = new CellBorder();

		[ ExcludeDocumentation ]
		public bool ShouldSerializeFactBorder()
		{
			return !CellBorder.Black.Equals( factBorder );
		}

		[ ExcludeDocumentation ]
		public override string ToString()
		{
			// An unnamed sheet falls back to the type name, so lists showing sheets never display
			// an empty entry.
			if ( name.Length > 0 )
				return name;

			return base.ToString();
		}

		/// <summary>Gets the style sheets from the JalveVex assembly resources.</summary>
		/// <returns>The style sheets.</returns>
		public static StyleSheet[] GetStyles()
		{
			System.Collections.ArrayList styles = new System.Collections.ArrayList();

			try
			{
				Assembly assembly = typeof( StyleSheet ).Assembly;
				string[] nameArray = assembly.GetManifestResourceNames();

				// The cube is created and disposed around the reads and is otherwise unused in
				// this method.
				using ( DataCube dataCube = new DataCube() )
				{
					foreach ( string s in nameArray )
					{
						// Only resources under the styles namespace prefix whose names end in
						// "dcl" are read as settings files.
						if ( s.IndexOf( "JalveVex.Olap.Styles." ) == 0 && s.Substring( s.Length - 3 ) == "dcl" )
						{
							try
							{
								using ( System.IO.Stream stream = assembly.GetManifestResourceStream( s ) )
								{
									// A resource that fails to read or cast is skipped by the inner
									// catch, so one bad file does not drop the others.
									DataCubeSettings settings = ( DataCubeSettings )XSerializationManager.Read( stream );
									// Settings without a style sheet add nothing, so the result can be
									// shorter than the number of matching resources.
									if ( settings.StyleSheet != null )
										styles.Add( settings.StyleSheet );
								}
							}
							catch
							{
							}
						}
					}
				}
			}
			catch
			{
			}

			// On any outer failure the result is the sheets gathered so far, possibly an empty
			// array, never null.
			StyleSheet[] retArray = new StyleSheet[ styles.Count ];

			for ( int i = 0; i < styles.Count; ++i )
			{
				retArray[ i ] = ( StyleSheet )styles[ i ];
			}

			return retArray;
		}
	}
}
