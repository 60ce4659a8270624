// Replacement for the ReadWriteCsv library (third-party): one CSV row, a list of its cells.
using System.Collections.Generic;

namespace ReadWriteCsv
{
	public class CsvRow : List<string>
	{
	}
}
