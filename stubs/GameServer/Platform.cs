// Game server stand-in: the "Platform" API clazz (server time, asset context).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Platform
	{
		public static readonly Dictionary<string, Func<Call, object>> Methods = new Dictionary<string, Func<Call, object>>
		{
			{ "getTimestamp", c => State.Now() },
			{ "checkAssetBundle", CheckAssetBundle },
		};

		// Two tables go by other names on the wire than the client's classes (AssetControl.OnOpenStorage).
		static readonly Dictionary<string, string> wireNames = new Dictionary<string, string>
		{
			{ "SpecialStoreData", "PopupStoreData" },
			{ "FenmevanCoinStoreData", "SpecialStoreData" },
		};

		// {version, context: {<TypeName>: {file, version}, CdnAddress: {file}}}, one entry per data/tables file.
		static object CheckAssetBundle(Call call)
		{
			State state = call.State;
			JObject context = new JObject();
			int all = 0;
			if (Directory.Exists(state.Tables.TablesDir))
			{
				foreach (string path in Directory.GetFiles(state.Tables.TablesDir, "*.json"))
				{
					string name = Path.GetFileNameWithoutExtension(path);
					string wire;
					if (!wireNames.TryGetValue(name, out wire))
					{
						wire = name;
					}
					int version = Version(state.Tables.Served(name, state.BaseUrl));
					all = all * 31 + version;
					context[wire] = new JObject { ["file"] = state.BaseUrl + "tables/" + name, ["version"] = version };
				}
			}
			context["CdnAddress"] = new JObject { ["file"] = state.BaseUrl, ["version"] = 0 };
			return new JObject { ["version"] = all & 0x7fffffff, ["context"] = context };
		}

		// A stable positive number from the content, so a changed table is downloaded again.
		static int Version(string text)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToInt32(hash, 0) & 0x7fffffff;
		}
	}
}
