/*
 * Splits a script on ';', cuts each statement at its first '=' into a trimmed keyword and value,
 * and keeps the statements in order with duplicates.
 */
using System.Collections.Generic;

namespace com.quaretra.project.app.control.option
{
	/// <summary> Reads a script of statements "keyword=value", separated by ';' (a value may hold ',' or '='). </summary>
	public static class SimpleScriptParser
	{
		public class Item
		{
			public readonly string keyword;
			public readonly string value;

			public Item(string keyword, string value)
			{
				this.keyword = keyword;
				this.value = value;
			}
		}

		public static List<Item> Parse(string script)
		{
			var items = new List<Item>();
			if (string.IsNullOrEmpty(script))
				return items;

			foreach (string statement in script.Split(';'))
			{
				// Blank statements are skipped, such as those from "a=1;;b=2" or a trailing ';'.
				if (statement.Trim().Length == 0)
					continue;

				int equal = statement.IndexOf('=');
				// A statement without '=' becomes a keyword with an empty value, e.g. "debug"
				// gives ("debug", "").
				if (equal < 0)
					items.Add(new Item(statement.Trim(), string.Empty));
				else
					items.Add(new Item(statement.Substring(0, equal).Trim(), statement.Substring(equal + 1).Trim()));
			}
			return items;
		}
	}
}
