using System;
using System.IO;
using System.Text;

using Newtonsoft.Json;
using ReadWriteCsv;

using com.quaretra.project.app.control;
using com.quaretra.project.client.itf;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.app.util
{
	public static class TypeUtility
	{
		#region Term

		/// <summary>
		/// The period of a timed table row (its timeStartAt/timeEndAt, unix ms), narrowed by the given seconds
		/// at each end; a missing end is open (DateTime.MinValue / MaxValue).
		/// </summary>
		public static Term ToTerm(ITiming timing, int startOffsetSeconds, int endOffsetSeconds)
		{
			long? startAt = timing.timeStartAt;
			long? endAt = timing.timeEndAt;
			return new Term(
				startAt.HasValue ? startAt.Value.MsToDateTime().AddSeconds(startOffsetSeconds) : DateTime.MinValue,
				endAt.HasValue ? endAt.Value.MsToDateTime().AddSeconds(endOffsetSeconds) : DateTime.MaxValue);
		}

		#endregion

		#region CSV

		/// <summary> How one entry of a CSV row is written into its JSON object. </summary>
		public class CsvToJsonParseInfo
		{
			public enum TYPE
			{
				/// <summary> The cell as it is (a number, true/false); an empty cell is null. </summary>
				Value,
				/// <summary> The cell as a JSON string. </summary>
				String,
				/// <summary> Opens an array named name; takes no cell. </summary>
				ArrayOpen,
				/// <summary> Closes the open array; takes no cell. </summary>
				ArrayClose,
			}

			public readonly string name;
			public readonly TYPE type;

			public CsvToJsonParseInfo(string name) : this(name, TYPE.Value)
			{
			}

			public CsvToJsonParseInfo(string name, TYPE type)
			{
				this.name = name;
				this.type = type;
			}
		}

		/// <summary>
		/// A CSV table to a JSON array of objects, one per row after the first skipLines lines (headers),
		/// its cells from column skipColumns on read in the order of infos (cells trimmed when trim).
		/// </summary>
		public static string CsvToJson(string csv, CsvToJsonParseInfo[] infos, bool trim, int skipLines, int skipColumns)
		{
			var json = new StringBuilder("[");
			using (var reader = new CsvFileReader(new MemoryStream(Encoding.UTF8.GetBytes(csv))))
			{
				var row = new CsvRow();
				int line = 0;
				while (reader.ReadRow(row))
				{
					if (line++ < skipLines)
						continue;

					json.Append(json.Length == 1 ? "{" : ",{");
					int column = skipColumns;
					bool first = true;
					foreach (CsvToJsonParseInfo info in infos)
					{
						if (info.type == CsvToJsonParseInfo.TYPE.ArrayClose)
						{
							json.Append(']');
							first = false;
							continue;
						}
						if (!first)
							json.Append(',');
						first = (info.type == CsvToJsonParseInfo.TYPE.ArrayOpen);
						if (info.name.Length > 0)
							json.Append(JsonConvert.ToString(info.name)).Append(':');
						if (info.type == CsvToJsonParseInfo.TYPE.ArrayOpen)
						{
							json.Append('[');
							continue;
						}

						string value = (column < row.Count) ? row[column] : string.Empty;
						column++;
						if (trim)
							value = value.Trim();
						if (info.type == CsvToJsonParseInfo.TYPE.String)
							json.Append(JsonConvert.ToString(value));
						else
							json.Append(value.Length == 0 ? "null" : value);
					}
					json.Append('}');
				}
			}
			return json.Append(']').ToString();
		}

		#endregion
	}
}
