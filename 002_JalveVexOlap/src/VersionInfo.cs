/*
 * Exposes a version string as a const, so referencing code compiles its value in.
 */
using System;

namespace JalveVex.Olap
{
	[ ExcludeDocumentation ]
	public class VersionInfo
	{
		public const string Version = "1.0.*";
	}
}
