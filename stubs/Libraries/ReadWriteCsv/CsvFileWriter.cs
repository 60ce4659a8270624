// Replacement for the ReadWriteCsv library (third-party): writes CSV rows to a file, quoting cells that hold '"' or ','.
using System.IO;
using System.Text;

namespace ReadWriteCsv
{
	public class CsvFileWriter : StreamWriter
	{
		public CsvFileWriter(string path) : base(path)
		{
		}

		public void WriteRow(CsvRow row)
		{
			var builder = new StringBuilder();
			for (int i = 0; i < row.Count; ++i)
			{
				if (0 < i)
				{
					builder.Append(',');
				}
				string value = row[i];
				if (value.IndexOfAny(new char[] { '"', ',' }) != -1)
				{
					builder.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
				}
				else
				{
					builder.Append(value);
				}
			}
			WriteLine(builder.ToString());
		}
	}
}
