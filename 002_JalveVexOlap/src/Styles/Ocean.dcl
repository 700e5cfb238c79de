<?xml version="1.0" encoding="utf-8" standalone="yes"?>
<root type="JalveVex.Olap.DataCubeSettings" id="1">
	<StyleSheet type="JalveVex.Olap.StyleSheet" id="2" Name="Ocean">
		<XDimensionStyle type="JalveVex.Olap.CellStyle" id="3" BackColor="LightSteelBlue" ForeColor="Navy" />
		<YDimensionStyle type="JalveVex.Olap.CellStyle" id="4" BackColor="LightSteelBlue" ForeColor="Navy" ContentAlignment="MiddleLeft" />
		<EvenRowFactStyle type="JalveVex.Olap.CellStyle" id="5" ForeColor="Navy" ContentAlignment="MiddleRight" />
		<OddRowFactStyle type="JalveVex.Olap.CellStyle" id="6" BackColor="AliceBlue" ForeColor="Navy" ContentAlignment="MiddleRight" />
		<GroupTotalStyle type="JalveVex.Olap.CellStyle" id="7" BackColor="LightBlue" ForeColor="Navy" ContentAlignment="MiddleRight" />
		<TotalStyle type="JalveVex.Olap.CellStyle" id="8" BackColor="SkyBlue" ForeColor="Navy" ContentAlignment="MiddleRight" Font="Arial, 10pt, style=Bold" />
		<MainTotalStyle type="JalveVex.Olap.CellStyle" id="9" BackColor="SteelBlue" ForeColor="White" ContentAlignment="MiddleRight" Font="Arial, 10pt, style=Bold" />
		<FieldCaptionStyle type="JalveVex.Olap.CellStyle" id="10" BackColor="Navy" ForeColor="White" Font="Arial, 10pt, style=Bold" />
		<TableCaptionStyle type="JalveVex.Olap.CellStyle" id="11" BackColor="MidnightBlue" ForeColor="White" Font="Arial, 12pt, style=Bold" />
		<DimensionBorder type="JalveVex.Olap.CellBorder" id="12" HorizontalLineColor="SteelBlue" VerticalLineColor="SteelBlue" />
		<FactBorder type="JalveVex.Olap.CellBorder" id="13" HorizontalLineColor="LightSteelBlue" VerticalLineColor="LightSteelBlue" />
	</StyleSheet>
</root>
