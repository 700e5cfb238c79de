<?xml version="1.0" encoding="utf-8" standalone="yes"?>
<root type="JalveVex.Olap.DataCubeSettings" id="1">
	<StyleSheet type="JalveVex.Olap.StyleSheet" id="2" Name="Sunset">
		<XDimensionStyle type="JalveVex.Olap.CellStyle" id="3" BackColor="Moccasin" GradientBackColor="SandyBrown" Gradient="Vertical" />
		<YDimensionStyle type="JalveVex.Olap.CellStyle" id="4" BackColor="Moccasin" GradientBackColor="SandyBrown" Gradient="Horizontal" ContentAlignment="MiddleLeft" />
		<EvenRowFactStyle type="JalveVex.Olap.CellStyle" id="5" BackColor="SeaShell" ProgressBarColor="Coral" />
		<OddRowFactStyle type="JalveVex.Olap.CellStyle" id="6" BackColor="OldLace" ProgressBarColor="Coral" />
		<GroupTotalStyle type="JalveVex.Olap.CellStyle" id="7" BackColor="PeachPuff" ProgressBarColor="Coral" />
		<TotalStyle type="JalveVex.Olap.CellStyle" id="8" BackColor="LightSalmon" ProgressBarColor="OrangeRed" Font="Arial, 10pt, style=Bold" />
		<MainTotalStyle type="JalveVex.Olap.CellStyle" id="9" BackColor="Tomato" ForeColor="White" ProgressBarColor="DarkRed" Font="Arial, 10pt, style=Bold" />
		<FieldCaptionStyle type="JalveVex.Olap.CellStyle" id="10" BackColor="Chocolate" ForeColor="White" Font="Arial, 10pt, style=Bold" />
		<TableCaptionStyle type="JalveVex.Olap.CellStyle" id="11" BackColor="DarkOrange" GradientBackColor="Firebrick" Gradient="Horizontal" ForeColor="White" Font="Georgia, 12pt, style=Bold, Italic" />
		<DimensionBorder type="JalveVex.Olap.CellBorder" id="12" HorizontalLineColor="Sienna" VerticalLineColor="Sienna" />
		<FactBorder type="JalveVex.Olap.CellBorder" id="13" HorizontalLineColor="BurlyWood" VerticalLineColor="BurlyWood" />
	</StyleSheet>
</root>
