using System.Collections.Generic;

namespace ReadWriteCsv
{
	/// <summary>One CSV record: its fields in order.</summary>
	public class CsvRow : List<string>
	{
	}
}
