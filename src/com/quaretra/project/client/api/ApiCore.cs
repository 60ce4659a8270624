namespace com.quaretra.project.client.api
{
	/// <summary>
	/// Server API error codes. The real table is not in the scripts: each value was picked once (negative: a failure) and the
	/// server stand-in (stubs/GameServer/ErrorCodes.cs) answers the same numbers. -2003 is the code Client gives an answer
	/// it cannot read (the app must update).
	/// </summary>
	public static class ApiCore
	{
		public const int ERROR_ACCESS_TOKEN = -2001;
		public const int ERROR_MASTERDATA_VERSION = -2002;
		public const int ERROR_APP_VERSION = -2003;
		public const int ERROR_LOGIN_OVERLAP = -2004;

		public const int ERROR_LOGIN_DATA = -2101;
		public const int ERROR_LOGIN_ADUID_AData = -2102;
		public const int ERROR_LOGIN_ADUID = -2103;
		public const int ERROR_LOGIN_AType = -2104;
		public const int ERROR_LOGIN_LuId = -2105;
		public const int ERROR_LOGIN_LData = -2106;
		public const int ERROR_LOGIN_LData2 = -2107;
		public const int ERROR_LOGIN_LData3 = -2108;
		public const int ERROR_LOGIN_DUPLICATE = -2109;
		public const int ERROR_LOGIN_ADUID_AData_CODE = -2110;
		public const int ERROR_USER_GNAME_GUID = -2201;
		public const int ERROR_SEND_USER_GNAME_MIN = -2202;
		public const int ERROR_SEND_USER_GNAME_FILTERED = -2203;
		public const int ERROR_SEND_USER_GNAME_MAX = -2204;
		public const int ERROR_SEND_USER_GNAME_ERROR = -2205;
		public const int ERROR_SEND_USER_GNAME_USED = -2206;
		public const int ERROR_TOBE_ADMINISTRATOR = -2301;
		public const int ERROR_STAGE_NEXT = -2302;
		public const int ERROR_FRIEND_LIMITED = -2401;
		public const int ERROR_FRIEND_EXIST_SEND_T = -2402;
		public const int ERROR_LEGION_NAME_MIN = -2501;
		public const int ERROR_LEGION_NAME_FILTERED = -2502;
		public const int ERROR_LEGION_NAME_MAX = -2503;
		public const int ERROR_LEGION_NAME_ERROR = -2504;
		public const int ERROR_LEGION_NAME_USED = -2505;
		public const int ERROR_LEGION_JOIN_ALREADY = -2506;
		public const int ERROR_LEGION_RANK_HUMAN_FEW = -2507;
		public const int ERROR_LEGION_GUID = -2508;
		public const int ERROR_CARD_MARKET_PRICE_MIN = -2601;
		public const int ERROR_CARD_MARKET_PRICE_MAX = -2602;
		public const int ERROR_MAIL_CONTENT_MIN = -2701;
		public const int ERROR_MAIL_CONTENT_MAX = -2702;
		public const int ERROR_REFRESHED_SERVER = -2801;
		public const int ERROR_BUY_VIP = -2901;
		public const int ERROR_BUY_VIP_EXPIRE = -2902;
	}
}
