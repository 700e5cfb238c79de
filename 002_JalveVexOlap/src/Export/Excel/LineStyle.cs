/*
 * Border line styles, numbered consecutively from zero, for Excel export.
 */
namespace JalveVex.Olap.Export.Excel
{
	enum LineStyle
	{
		None = 0x00,
		Solid = 0x01,
		Dot = 0x02,
		Dash = 0x03,
		DashDot = 0x04,
		DashDotDot = 0x05
	};
}
