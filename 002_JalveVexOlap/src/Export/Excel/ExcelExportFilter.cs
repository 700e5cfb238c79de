using System;
using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	// SKELETON: the Excel helper writes this class.
	internal class ExcelExportFilter : ExportFilter
	{
		public ExcelExportFilter( DataCube dataCube ) : base( dataCube ) { }
		public override void Export( Stream stream ) { throw new NotImplementedException(); }
	}
}
