/*
 * Runs OlapInstaller.exe under Mono against a throwaway folder tree. The constructor builds a
 * windows folder holding only a machine.config and a lib folder with a copy of JalveVex.Olap.dll,
 * and Dispose deletes the whole tree. Run starts the installer with quoted arguments and keeps its
 * standard error, and Entries lists the assembly attributes of the config's add elements in
 * document order. The tests check that install removes the stale library entries, keeps the others
 * and adds the full name once, and that uninstall removes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace JalveVex.Olap.Tests
{
	/// <summary>
	/// Runs the built OlapInstaller.exe under Mono as a user starts it, on a windows folder made here.
	/// </summary>
	public class InstallerTests : IDisposable
	{
		#region Setup

		/// <summary>
		/// A new GUID per instance keeps runs apart, and xUnit creates one instance per test, so
		/// each test gets its own tree.
		/// </summary>
		private readonly string root = Path.Combine( Path.GetTempPath(), "JalveVexInstaller" + Guid.NewGuid().ToString( "N" ) );
		private readonly string windowsFolder;
		private readonly string dllFolder;
		private readonly string configFile;

		public InstallerTests()
		{
			windowsFolder = Path.Combine( root, "win" );
			dllFolder = Path.Combine( root, "lib" );
			string configFolder = Path.Combine( windowsFolder, "Microsoft.NET", "Framework", "v1.1.4322", "CONFIG" );
			configFile = Path.Combine( configFolder, "machine.config" );
			Directory.CreateDirectory( configFolder );
			Directory.CreateDirectory( dllFolder );
			File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "JalveVex.Olap.dll" ), Path.Combine( dllFolder, "JalveVex.Olap.dll" ) );
			// Two stale entries of the library: every match goes before the add.
			File.WriteAllText( configFile, "<configuration><system.web><compilation><assemblies>" +
				"<add assembly=\"JalveVex.Olap, Version=0.9.0.0\"/><add assembly=\"*\"/><add assembly=\"JalveVex.Olap, Version=0.8.0.0\"/>" +
				"</assemblies></compilation></system.web></configuration>" );
		}

		public void Dispose()
		{
			Directory.Delete( root, true );
		}

		private string error;

		private int Run( params string[] args )
		{
			ProcessStartInfo info = new ProcessStartInfo( "mono" );
			// Each argument is wrapped in quotes so a path with spaces stays one argument.
			info.Arguments = "\"" + Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "OlapInstaller.exe" ) + "\" " + string.Join( " ", args.Select( a => "\"" + a + "\"" ) );
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			// The installer joins its paths with '\'.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using( Process process = Process.Start( info ) )
			{
				// Standard error is read to its end before waiting, so a full pipe cannot block
				// the child process.
				error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		private string[] Entries()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( configFile );
			return doc.SelectNodes( "/configuration/system.web/compilation/assemblies/add/@assembly" ).Cast<XmlNode>().Select( n => n.Value ).ToArray();
		}

		#endregion

		[Fact]
		public void InstallTwiceThenUninstallKeepsOneEntryThenNone()
		{
			string fullName = AssemblyName.GetAssemblyName( Path.Combine( dllFolder, "JalveVex.Olap.dll" ) ).FullName;

			Assert.Equal( 0, Run( "i", windowsFolder, dllFolder, "0", "1" ) );
			// Both stale entries are gone, "*" stays, and the full name read from the copied dll
			// is added after it.
			Assert.Equal( new[] { "*", fullName }, Entries() );
			Assert.Equal( "", error );

			// A second install leaves the list unchanged.
			Assert.Equal( 0, Run( "i", windowsFolder, dllFolder, "0", "1" ) );
			Assert.Equal( new[] { "*", fullName }, Entries() );

			Assert.Equal( 0, Run( "u", windowsFolder, dllFolder, "0", "1" ) );
			Assert.Equal( new[] { "*" }, Entries() );
		}

		[Fact]
		public void FewerThanFiveArgumentsChangeNothing()
		{
			string before = File.ReadAllText( configFile );

			// With four arguments the run still exits with 0, writes an IndexOutOfRangeException
			// to standard error and leaves the config exactly as it was.
			Assert.Equal( 0, Run( "i", windowsFolder, dllFolder, "0" ) );
			Assert.Equal( before, File.ReadAllText( configFile ) );
			Assert.StartsWith( "System.IndexOutOfRangeException", error );
		}
	}
}
