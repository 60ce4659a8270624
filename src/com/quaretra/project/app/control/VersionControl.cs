using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.control
{
	public static class VersionControl
	{
		/// <summary> In the order of the server popup's choices (ServerSetManager.serverValue). </summary>
		public enum SERVER_TYPE
		{
			Dev = 0,
			Qa,
			QaBeta,
			Review,
			Real,
		}

		/// <summary> Version of this build: names the version text on the storage server. </summary>
		public const string VERSION = "1.0.0";
		/// <summary> Version of the files shipped inside the build (StreamingAssets). </summary>
		public const string VERSION_BUILTIN = "0";
		/// <summary> Version of the client api the build speaks. </summary>
		public const string VERSION_CLIENT_API = "1";

		public static string VersionString { get { return VERSION; } }
		public static string VersionBuiltIn { get { return VERSION_BUILTIN; } }
		public static string VersionClientApi { get { return VERSION_CLIENT_API; } }
		public static string VersionStringDistribution { get { return VERSION; } }
		public static string VersionStringDevelopment { get { return string.Format("{0}.{1}({2})", VERSION, VERSION_BUILTIN, ServerCode); } }

		public static Channel TargetDevice { get { return Channel.ANDROID; } }
		public static Language BuildLanguage { get { return Language.koKR; } }

		/// <summary> Server of this build; a selectable build may redirect it. </summary>
		public const SERVER_TYPE BUILD_SERVER_TYPE = SERVER_TYPE.Real;
		public const bool BUILD_SELECTABLE_SERVER = false;

		public static readonly Dictionary<SERVER_TYPE, string> ServerCodeMap = new Dictionary<SERVER_TYPE, string>()
		{
			{ SERVER_TYPE.Real, "real" },
			{ SERVER_TYPE.Dev, "dev" },
			{ SERVER_TYPE.Qa, "qa" },
			{ SERVER_TYPE.QaBeta, "qabeta" },
			{ SERVER_TYPE.Review, "review" },
		};

		public static bool IsSelectableServer { get { return BUILD_SELECTABLE_SERVER; } }

		public static bool IsRedirectedServerDatas { get; set; }
		public static SERVER_TYPE RedirectedServerType { get; set; }
		public static bool IsDisplayServerDatas { get; set; }
		public static SERVER_TYPE DisplayServerType { get; set; }

		public static SERVER_TYPE ServerType
		{
			get { return IsRedirectedServerDatas ? RedirectedServerType : BUILD_SERVER_TYPE; }
		}

		public static string ServerCode
		{
			get { return ServerCodeMap[ServerType]; }
		}

		public static void Open()
		{
			IsRedirectedServerDatas = false;
			RedirectedServerType = BUILD_SERVER_TYPE;
			IsDisplayServerDatas = false;
			DisplayServerType = BUILD_SERVER_TYPE;
		}

		/// <summary> True when this build's version is lower than the given one ("1.2.3"). </summary>
		public static bool IsLessVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return false;
			}
			string[] mine = VERSION.Split('.');
			string[] other = version.Trim().Split('.');
			for (int i = 0; i < Math.Max(mine.Length, other.Length); ++i)
			{
				int a = i < mine.Length ? int.Parse(mine[i]) : 0;
				int b = i < other.Length ? int.Parse(other[i]) : 0;
				if (a != b)
				{
					return a < b;
				}
			}
			return false;
		}
	}
}
