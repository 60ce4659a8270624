// Replacement for the ReadWriteCsv library (third-party): reads CSV rows (comma separated, "quoted" cells with "" escapes) from a stream.
using System.IO;

namespace ReadWriteCsv
{
	public class CsvFileReader : StreamReader
	{
		public CsvFileReader(Stream stream) : base(stream)
		{
		}

		// Reads the next line into row; false at the end or on an empty line.
		public bool ReadRow(CsvRow row)
		{
			string line = ReadLine();
			if (string.IsNullOrEmpty(line))
			{
				return false;
			}
			row.Clear();
			int pos = 0;
			while (true)
			{
				string value;
				if (pos < line.Length && line[pos] == '"')
				{
					int start = ++pos;
					while (pos < line.Length && !(line[pos] == '"' && (pos + 1 >= line.Length || line[pos + 1] != '"')))
					{
						pos += (line[pos] == '"') ? 2 : 1;
					}
					value = line.Substring(start, pos - start).Replace("\"\"", "\"");
					pos = line.IndexOf(',', pos);
				}
				else
				{
					int end = line.IndexOf(',', pos);
					value = line.Substring(pos, ((end < 0) ? line.Length : end) - pos);
					pos = end;
				}
				row.Add(value);
				if (pos < 0)
				{
					return true;
				}
				++pos;
			}
		}
	}
}
