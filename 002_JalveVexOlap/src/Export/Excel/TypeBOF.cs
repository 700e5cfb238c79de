/*
 * Kinds of BOF record: workbook globals or a single worksheet.
 */
namespace JalveVex.Olap.Export.Excel
{
	internal enum TypeBOF
	{
		Workbookglobals = 0x005,
		Worksheet = 0x010
	};
}
