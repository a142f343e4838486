using System.IO;
using System.Text;

namespace ReadWriteCsv
{
	/// <summary>
	/// Writes CSV text (UTF-8, no BOM): raw lines, or records whose fields are quoted when they
	/// hold a comma, quote or line break.
	/// </summary>
	public class CsvFileWriter : StreamWriter
	{
		public CsvFileWriter(string path) : base(path, false, new UTF8Encoding(false))
		{
		}

		public void WriteRow(CsvRow row)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < row.Count; ++i) {
				if (i > 0) {
					sb.Append(',');
				}
				string f = row[i] ?? string.Empty;
				if (f.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0) {
					sb.Append('"').Append(f.Replace("\"", "\"\"")).Append('"');
				} else {
					sb.Append(f);
				}
			}
			WriteLine(sb.ToString());
		}
	}
}
