<?xml version="1.0" encoding="utf-8" standalone="yes"?>
<root type="JalveVex.Olap.DataCubeSettings" id="1">
	<StyleSheet type="JalveVex.Olap.StyleSheet" id="2" Name="Classic">
		<XDimensionStyle type="JalveVex.Olap.CellStyle" id="3" BackColor="Gainsboro" />
		<YDimensionStyle type="JalveVex.Olap.CellStyle" id="4" BackColor="Gainsboro" ContentAlignment="MiddleLeft" />
		<EvenRowFactStyle type="JalveVex.Olap.CellStyle" id="5" />
		<OddRowFactStyle type="JalveVex.Olap.CellStyle" id="6" BackColor="WhiteSmoke" />
		<GroupTotalStyle type="JalveVex.Olap.CellStyle" id="7" BackColor="LightYellow" />
		<TotalStyle type="JalveVex.Olap.CellStyle" id="8" BackColor="LemonChiffon" Font="Arial, 10pt, style=Bold" />
		<MainTotalStyle type="JalveVex.Olap.CellStyle" id="9" BackColor="Khaki" Font="Arial, 10pt, style=Bold" />
		<FieldCaptionStyle type="JalveVex.Olap.CellStyle" id="10" BackColor="Silver" Font="Arial, 10pt, style=Bold" />
		<TableCaptionStyle type="JalveVex.Olap.CellStyle" id="11" BackColor="Gray" ForeColor="White" Font="Arial, 12pt, style=Bold" />
		<DimensionBorder type="JalveVex.Olap.CellBorder" id="12" HorizontalLineColor="Gray" VerticalLineColor="Gray" />
		<FactBorder type="JalveVex.Olap.CellBorder" id="13" HorizontalLineColor="DarkGray" VerticalLineColor="DarkGray" />
	</StyleSheet>
</root>
