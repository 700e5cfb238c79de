/*
 * Checks the static current language and the provider that writes looked-up texts onto bound
 * component properties. CurrentLanguage is shared by every test, so each test sets it back to null
 * in a finally block.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalveVex.Olap.Localization;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class LocalizationTests
	{
		/// <summary>
		/// Knows only the "Test" section, so other tests still see their default texts.
		/// </summary>
		private class TestLanguage : ILanguage
		{
			public string GetString( string sectionName, string stringName, string defaultValue )
			{
				// Only Test/Open is translated. Any other lookup returns the default passed in,
				// which the Filter and Cube binds below rely on.
				return sectionName == "Test" && stringName == "Open" ? "Öffnen" : defaultValue;
			}
		}

		[Fact]
		public void CurrentLanguageDefaultsAndRaisesChanged()
		{
			ILanguage language = new TestLanguage();
			int changes = 0;
			EventHandler handler = delegate { changes++; };
			Language.CurrentLanguageChanged += handler;
			try
			{
				Assert.Equal( "Open", Language.CurrentLanguage.GetString( "Test", "Open", "Open" ) );

				Language.CurrentLanguage = language;
				Assert.Same( language, Language.CurrentLanguage );
				Assert.Equal( 1, changes );

				// Null does not leave the property null: a fallback that returns defaults takes
				// its place, and the change still raises the event.
				Language.CurrentLanguage = null;
				Assert.NotNull( Language.CurrentLanguage );
				Assert.Equal( "Open", Language.CurrentLanguage.GetString( "Test", "Open", "Open" ) );
				Assert.Equal( 2, changes );
			}
			finally
			{
				Language.CurrentLanguageChanged -= handler;
				Language.CurrentLanguage = null;
			}
		}

		[Fact]
		public void LocalizeSetsBoundPropertiesByName()
		{
			Container components = new Container();
			LocalizationProvider provider = new LocalizationProvider( components );
			Button button = new Button();
			OpenFileDialog dialog = new OpenFileDialog();
			DataCube cube = new DataCube();
			provider.SetLocalization( button, new LocalizationBindCollection( provider, new LocalizationBind[] {
				new LocalizationBind( "Test", "Open", "Text", "Open" ) } ) );
			provider.SetLocalization( dialog, new LocalizationBindCollection( provider, new LocalizationBind[] {
				new LocalizationBind( "Test", "Filter", "Filter", "All files|*.*" ) } ) );
			provider.SetLocalization( cube, new LocalizationBindCollection( provider, new LocalizationBind[] {
				new LocalizationBind( "Test", "Cube", "Caption", "Sample" ) } ) );
			// An empty bind list on the provider itself, which Localize must pass over without
			// throwing.
			provider.SetLocalization( provider, new LocalizationBindCollection( provider, new LocalizationBind[0] ) );

			Language.CurrentLanguage = new TestLanguage();
			try
			{
				provider.Localize();
			}
			finally
			{
				Language.CurrentLanguage = null;
			}

			// Texts written during Localize stay after the language is reset: Open is translated,
			// while Filter and Caption get their bind defaults.
			Assert.Equal( "Öffnen", button.Text );
			Assert.Equal( "All files|*.*", dialog.Filter );
			Assert.Equal( "Sample", cube.Caption );
			components.Dispose();
		}
	}
}
