// Game server stand-in: reads the data tables (data/tables/<TableClassName>.json, a JSON array of rows).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Tables
	{
		// GameConfigData codes (client model.type.GameConfig) the server reads.
		public const int HEADPHONE_RECHARGE_PERIOD = 3, INIT_MAX_CARD_INVENTORY = 4, MAX_RECHARGABBLE_HEADPHONE = 6,
			NICKNAME_CHANGE_DIAMOND_COST = 7, LEAGUE_WEEKLY_MAX_MEMBER_COUNT = 17, NICKNAME_MINIMUM_LENGTH = 10201, NICKNAME_MAXIMUM_LENGTH = 10202;

		public readonly string DataDir;
		readonly Dictionary<string, JArray> cache = new Dictionary<string, JArray>();

		public Tables(string dataDir)
		{
			DataDir = dataDir;
		}

		public string TablesDir
		{
			get { return Path.Combine(DataDir, "tables"); }
		}

		public string PathOf(string name)
		{
			return Path.Combine(TablesDir, name + ".json");
		}

		public string Text(string name)
		{
			string path = PathOf(name);
			return File.Exists(path) ? File.ReadAllText(path) : "[]";
		}

		// The table as served: its storage.example URLs point at this server.
		public string Served(string name, string baseUrl)
		{
			return Text(name).Replace("http://storage.example/", baseUrl);
		}

		public JArray Rows(string name)
		{
			JArray rows;
			if (!cache.TryGetValue(name, out rows))
			{
				rows = JArray.Parse(Text(name));
				cache[name] = rows;
			}
			return rows;
		}

		// The row with this code (or code32), or null.
		public JObject Row(string name, long code)
		{
			foreach (JObject row in Rows(name))
			{
				JToken c = row["code"] ?? row["code32"];
				if (c != null && c.Type != JTokenType.Null && (long)c == code)
				{
					return row;
				}
			}
			return null;
		}

		public int Config(int code, int fallback)
		{
			JObject row = Row("GameConfigData", code);
			if (row == null || row["integerValue"] == null || row["integerValue"].Type == JTokenType.Null)
			{
				return fallback;
			}
			return (int)row["integerValue"];
		}
	}
}
