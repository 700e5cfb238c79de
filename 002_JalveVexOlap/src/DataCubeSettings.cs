/*
 * Holds a snapshot of a cube's layout, its style sheet, or both, as XSerializable properties.
 * Update captures the parts chosen by an UpdateMode from a cube, and UpdateDataCube writes the
 * parts that are present back into a cube.
 */
using System;
using System.ComponentModel;
using JalveVex.Olap.Serialization;

namespace JalveVex.Olap {
	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeSettings"]/*' />
	[
	ExcludeDocumentation
	]
	public class DataCubeSettings {
		/// <summary>
		/// A flags enum: Both is StyleSheet | Layout (1 | 2 = 3), and Update tests each bit on its
		/// own.
		/// </summary>
		[Flags]
		public enum UpdateMode {
			StyleSheet = 1,
			Layout = 2,
			Both = 3
		}

		private DataCubeLayout dataCubeLayout = null;
		[
		DefaultValue(null),
		XSerializable
		]
		public DataCubeLayout DataCubeLayout {
			get { return dataCubeLayout; }
			set { dataCubeLayout = value; }
		}

		private StyleSheet styleSheet = null;
		[
		DefaultValue(null),
		XSerializable
		]
		public StyleSheet StyleSheet {
			get { return styleSheet; }
			set { styleSheet = value; }
		}

		public void UpdateDataCube(DataCube dataCube) {
			// Each of the four field collections is cleared and then refilled from the layout. A
			// null layout or style sheet leaves that part of the cube unchanged.
			if (DataCubeLayout != null) {
				dataCube.Facts.Clear();
				dataCube.Facts.AddRange(DataCubeLayout.Facts);
				dataCube.XDimensions.Clear();
				dataCube.XDimensions.AddRange(DataCubeLayout.XDimensions);
				dataCube.YDimensions.Clear();
				dataCube.YDimensions.AddRange(DataCubeLayout.YDimensions);
				dataCube.InactiveFields.Clear();
				dataCube.InactiveFields.AddRange(DataCubeLayout.InactiveFields);
			}
			if (StyleSheet != null)
				dataCube.StyleSheet = StyleSheet;
		}

		public void Update(DataCube dataCube, UpdateMode updateMode) {

			// Both parts are reset first, so a mode with one flag leaves the other part null, and
			// UpdateDataCube then skips it.
			DataCubeLayout = null;
			StyleSheet = null;

			if ((updateMode & UpdateMode.Layout) == UpdateMode.Layout) {
				DataCubeLayout = new DataCubeLayout();
				DataCubeLayout.XDimensions = dataCube.XDimensions;
				DataCubeLayout.YDimensions = dataCube.YDimensions;
				DataCubeLayout.Facts = dataCube.Facts;
				DataCubeLayout.InactiveFields = dataCube.InactiveFields;
			}

			if ((updateMode & UpdateMode.StyleSheet) == UpdateMode.StyleSheet)
				StyleSheet = dataCube.StyleSheet;
		}
	}
}
