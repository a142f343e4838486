using System.IO;
using System.Text;

namespace ReadWriteCsv
{
	/// <summary>
	/// Reads CSV text (UTF-8): raw lines, or records with comma-separated fields where a field in
	/// double quotes may hold commas, line breaks and "" for a quote.
	/// </summary>
	public class CsvFileReader : StreamReader
	{
		public CsvFileReader(Stream stream) : base(stream, Encoding.UTF8)
		{
		}

		/// <summary>
		/// Fills row with the next record (blank lines are skipped); false at the end of the text.
		/// </summary>
		public bool ReadRow(CsvRow row)
		{
			row.Clear();
			string line;
			do {
				line = ReadLine();
				if (line == null) {
					return false;
				}
			} while (line.Length == 0);

			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; ; ++i) {
				if (i == line.Length) {
					if (quoted) {
						string next = ReadLine();
						if (next != null) {
							field.Append('\n');
							line = next;
							i = -1;
							continue;
						}
					}
					row.Add(field.ToString());
					return true;
				}
				char c = line[i];
				if (quoted) {
					if (c != '"') {
						field.Append(c);
					} else if (i + 1 < line.Length && line[i + 1] == '"') {
						field.Append('"');
						++i;
					} else {
						quoted = false;
					}
				} else if (c == '"') {
					quoted = true;
				} else if (c == ',') {
					row.Add(field.ToString());
					field.Length = 0;
				} else {
					field.Append(c);
				}
			}
		}
	}
}
