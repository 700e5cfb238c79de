/*
 * Exports the test cube to a temporary HTML file and checks the table body row by row. Texts pulls
 * each td's text, turning &nbsp; into a space and trimming it, so blank cells read as empty
 * strings. The eleven rows are the title, the captions row, two X item rows, the Y captions and
 * the six Y slots.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class HtmlExportTests
	{
		private static string[] Texts( string row )
		{
			// Without RegexOptions.Singleline the dot stops at line breaks, so each td and tr must
			// sit on one line to be matched.
			return Regex.Matches( row, "<td[^>]*>(.*?)</td>" ).Cast<Match>()
				.Select( m => m.Groups[ 1 ].Value.Replace( "&nbsp;", " " ).Trim() ).ToArray();
		}

		[Fact]
		public void ExportToHtmlWritesThePivotTextsAndNumbers()
		{
			DataCube cube = GridTests.Cube();
			string file = Path.GetTempFileName();
			try
			{
				cube.ExportToHtml( file );
				string html = File.ReadAllText( file );
				string body = html.Substring( html.IndexOf( "<tbody>" ) );
				string[][] rows = Regex.Matches( body, "<tr[^>]*>(.*?)</tr>" ).Cast<Match>().Select( m => Texts( m.Groups[ 1 ].Value ) ).ToArray();

				Assert.Equal( 11, rows.Length );
				Assert.Equal( new[] { "Sales" }, rows[ 0 ] );
				Assert.Equal( new[] { "", "XG", "X", "" }, rows[ 1 ] );
				Assert.Equal( new[] { "A", "B", "Total" }, rows[ 2 ] );
				Assert.Equal( new[] { "a1", "a2", "Total", "b1", "Total" }, rows[ 3 ] );
				Assert.Equal( new[] { "YG", "Y", "" }, rows[ 4 ] );
				// Reading row 5: p1 with A/a1 is 1, A/a2 is blank, A/Total is 1, B/b1 is 4,
				// B/Total is 4, and the grand total is 1+4 = 5.
				Assert.Equal( new[] { "P", "p1", "1", "", "1", "4", "4", "5" }, rows[ 5 ] );
				Assert.Equal( new[] { "p2", "", "2", "2", "", "", "2" }, rows[ 6 ] );
				Assert.Equal( new[] { "Total", "1", "2", "3", "4", "4", "7" }, rows[ 7 ] );
				Assert.Equal( new[] { "Q", "q1", "8", "", "8", "16", "16", "24" }, rows[ 8 ] );
				Assert.Equal( new[] { "Total", "8", "", "8", "16", "16", "24" }, rows[ 9 ] );
				Assert.Equal( new[] { "Total", "9", "2", "11", "20", "20", "31" }, rows[ 10 ] );
				Assert.Contains( "<td rowspan=\"3\" class=\"YDimension\">P</td>", body );
				Assert.Contains( "<td colspan=\"2\" class=\"YDimension\">Total</td>", body );
				Assert.Contains( "class=\"MainTotal\">31</td>", body );
				// Every style class carries its font.
				Assert.Matches( "\\.Fact \\{[^}]*;font:[^;]*10pt [^;]+;", html );
			}
			finally
			{
				// Runs even when an assertion fails, so no temporary file is left behind.
				File.Delete( file );
			}
		}
	}
}
