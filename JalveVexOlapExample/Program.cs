using System;
using System.Windows.Forms;
using JalveVex.Olap.Windows.Forms;

namespace JalveVex.Olap.Example
{
	/// <summary>
	/// Starts the example. The argument "xp" draws the grid with the XPPainter instead of the
	/// default OfficePainter.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main( string[] args )
		{
			Application.EnableVisualStyles();
			ExampleForm form = new ExampleForm();
			if ( args.Length > 0 && args[ 0 ] == "xp" )
			{
				form.Grid.Painter = new XPPainter();
			}
			Application.Run( form );
		}
	}
}
