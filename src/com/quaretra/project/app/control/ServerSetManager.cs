using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.control
{
	/// <summary> Developer server choice (selectable builds only), kept in PlayerPrefs. </summary>
	public static class ServerSetManager
	{
		const string KEY_SERVER = "ServerSet.server";
		const string KEY_API_URL = "ServerSet.apiUrl";
		const string KEY_RANKING_URL = "ServerSet.rankingUrl";
		const string KEY_IGNORE_MAINTENANCE = "ServerSet.ignoreMaintenance";

		/// <summary> Server codes offered by the server popup, by index. </summary>
		public static readonly Dictionary<int, string> ServerSets = new Dictionary<int, string>();

		/// <summary> Chosen server index, -1 when nothing is chosen yet. </summary>
		public static int serverValue
		{
			get { return PlayerPrefs.GetInt(KEY_SERVER, -1); }
		}

		public static string serverCustomApiURL
		{
			get { return PlayerPrefs.GetString(KEY_API_URL, string.Empty); }
		}

		public static string serverCustomMusicRankingURL
		{
			get { return PlayerPrefs.GetString(KEY_RANKING_URL, string.Empty); }
		}

		/// <summary> 1: skip the maintenance check of the real server. </summary>
		public static int IgnoreServerMaintenance
		{
			get { return PlayerPrefs.GetInt(KEY_IGNORE_MAINTENANCE, 0); }
		}

		public static void AddServerSet(string serverCode, int index)
		{
			ServerSets[index] = serverCode;
		}

		/// <summary> Keeps the choice of the server popup. checkInfo[0]: ignore the maintenance check. </summary>
		public static void Init(int server, string serverUrl, string rankingUrl, bool[] checkInfo, Action callback)
		{
			PlayerPrefs.SetInt(KEY_SERVER, server);
			PlayerPrefs.SetString(KEY_API_URL, serverUrl ?? string.Empty);
			PlayerPrefs.SetString(KEY_RANKING_URL, rankingUrl ?? string.Empty);
			PlayerPrefs.SetInt(KEY_IGNORE_MAINTENANCE, (checkInfo != null && 0 < checkInfo.Length && checkInfo[0]) ? 1 : 0);
			PlayerPrefs.Save();
			if (callback != null)
			{
				callback();
			}
		}
	}
}
