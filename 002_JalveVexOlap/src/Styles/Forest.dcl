<?xml version="1.0" encoding="utf-8" standalone="yes"?>
<root type="JalveVex.Olap.DataCubeSettings" id="1">
	<StyleSheet type="JalveVex.Olap.StyleSheet" id="2" Name="Forest">
		<XDimensionStyle type="JalveVex.Olap.CellStyle" id="3" BackColor="DarkSeaGreen" />
		<YDimensionStyle type="JalveVex.Olap.CellStyle" id="4" BackColor="DarkSeaGreen" ContentAlignment="MiddleLeft" />
		<EvenRowFactStyle type="JalveVex.Olap.CellStyle" id="5" BackColor="Honeydew" ProgressBarColor="ForestGreen" />
		<OddRowFactStyle type="JalveVex.Olap.CellStyle" id="6" BackColor="White" ProgressBarColor="ForestGreen" />
		<GroupTotalStyle type="JalveVex.Olap.CellStyle" id="7" BackColor="PaleGreen" ProgressBarColor="ForestGreen" />
		<TotalStyle type="JalveVex.Olap.CellStyle" id="8" BackColor="LightGreen" ProgressBarColor="ForestGreen" Font="Arial, 10pt, style=Bold" />
		<MainTotalStyle type="JalveVex.Olap.CellStyle" id="9" BackColor="MediumSeaGreen" ForeColor="White" ProgressBarColor="DarkGreen" Font="Arial, 10pt, style=Bold" />
		<FieldCaptionStyle type="JalveVex.Olap.CellStyle" id="10" BackColor="DarkGreen" ForeColor="White" Font="Arial, 10pt, style=Bold" />
		<TableCaptionStyle type="JalveVex.Olap.CellStyle" id="11" BackColor="Honeydew" GradientBackColor="DarkSeaGreen" Gradient="Vertical" ForeColor="DarkGreen" Font="Arial, 12pt, style=Bold" />
		<DimensionBorder type="JalveVex.Olap.CellBorder" id="12" HorizontalLineColor="DarkGreen" VerticalLineColor="DarkGreen" />
		<FactBorder type="JalveVex.Olap.CellBorder" id="13" HorizontalLineColor="DarkSeaGreen" VerticalLineColor="DarkSeaGreen" />
	</StyleSheet>
</root>
