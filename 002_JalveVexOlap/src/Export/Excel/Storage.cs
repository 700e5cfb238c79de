using System;

namespace JalveVex.Olap.Export.Excel
{
	// Storage Object type
	enum Storage
	{
		/// <summary>
		/// These values are written as storage entry types in the file structure, so they must not
		/// change.
		/// </summary>
		Stream = 2,
		Root = 5
	};
}
