/*
 * P/Invoke declarations for the Windows visual styles library (UxTheme), together with a Win32
 * RECT layout and DrawText-style format flags. These are used by code that draws themed elements.
 * The class is never instantiated. IsApplicationThemed calls into UxTheme only on Windows versions
 * that provide it, and returns false on all others.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JalveVex.Olap.Windows.Forms {
	internal class Theme {
		/// <summary>
		/// The fields are declared in Win32 RECT order (left, top, right, bottom), and a struct's
		/// sequential layout keeps that order for marshalling. For example, Rectangle(10, 20, 30,
		/// 40) becomes left 10, top 20, right 40, bottom 60.
		/// </summary>
		internal struct RECT {
			int left;
			int top;
			int right;
			int bottom;

			public RECT( Rectangle rect ) {
				left = rect.Left;
				right = rect.Right;
				top = rect.Top;
				bottom = rect.Bottom;
			}
		}

		private Theme() {
		}

		[ DllImport( "UxTheme.dll" ) ]
		public static extern IntPtr OpenThemeData( IntPtr hwnd, [ MarshalAs( UnmanagedType.LPTStr ) ] string pszClassList );

		[ DllImport( "UxTheme.dll" ) ]
		public static extern int CloseThemeData( IntPtr hTheme );

		[ DllImport( "UxTheme.dll" ) ]
		public static extern int DrawThemeBackground( IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref RECT pRect, ref RECT pClipRect );

		[ DllImport( "UxTheme.dll" ) ]
		public static extern bool IsThemeActive();

		[ DllImport( "UxTheme.dll" ) ]
		public static extern bool IsAppThemed();

		[ DllImport( "UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode )]
		public static extern int GetCurrentThemeName( StringBuilder pszThemeFileName, int dwMaxNameChars,
			StringBuilder pszColorBuff, int cchMaxColorChars,
			StringBuilder pszSizeBuff, int cchMaxSizeChars );

		[ DllImport( "uxtheme.dll" ) ]
		public static extern int DrawThemeParentBackground( IntPtr hwnd, IntPtr hdc, ref RECT prc );

		[ DllImport( "uxtheme.dll", CharSet=CharSet.Unicode ) ]
		public static extern void DrawThemeText( IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, string pszText, int iCharCount, uint dwTextFlags, uint dwTextFlags2, ref RECT pRect );

		[ DllImport( "uxtheme.dll" ) ]
		public static extern void GetThemeFilename( IntPtr hTheme, int iPartId, int iStateId, int iPropId, StringBuilder pszThemeFilename, int cchMaxBuffChars );

		/// <summary>
		/// The values are bit flags combined with OR; DT_TOP and DT_LEFT are zero, so they are what
		/// results when no vertical or horizontal bit is set.
		/// </summary>
		[ FlagsAttribute ]
		public enum FormatValues:uint { 
			DT_TOP                     = 0x00000000,
			DT_LEFT                    = 0x00000000,
			DT_CENTER                  = 0x00000001,
			DT_RIG                     = 0x00000002,
			T                          = 0x00000002,
			DT_VCENTER                 = 0x00000004,
			DT_BOTTOM                  = 0x00000008,
			DT_WORDBREAK               = 0x00000010,
			DT_SINGLELINE              = 0x00000020,
			DT_EXPANDTABS              = 0x00000040,
			DT_TABSTOP                 = 0x00000080,
			DT_NOCLIP                  = 0x00000100,
			DT_EXTERNALLEADING         = 0x00000200,
			DT_CALCRECT                = 0x00000400,
			DT_NOPREFIX                = 0x00000800,
			DT_INTERNAL                = 0x00001000,
			DT_EDITCONTROL             = 0x00002000,
			DT_PAT                     = 0x00002001,
			_ELLIPSIS                   = 0x00004000,
			DT_END_ELLIPSIS            = 0x00008000,
			DT_MODIFYSTRING            = 0x00010000,
			DT_RTLREADING              = 0x00020000,
			DT_WORD_ELLIPSIS           = 0x00040000,
			DT_NOFULLWIDTHCHARBREAK    = 0x00080000,
		}

		public static bool IsApplicationThemed {
			get {
				OperatingSystem os = Environment.OSVersion;

				if (os.Platform == PlatformID.Win32NT)
					if ((os.Version.Major == 5 && os.Version.Minor >= 1) || (os.Version.Major > 5))
						return Theme.IsAppThemed();

				return false;
			}
		}
	}
}
