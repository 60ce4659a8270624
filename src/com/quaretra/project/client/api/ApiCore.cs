namespace com.quaretra.project.client.api
{
	/// <summary>
	/// Server API error codes. The real table is not in the scripts: each value was picked once (negative: a failure) and the
	/// server stand-in (stubs/GameServer/ErrorCodes.cs) answers the same numbers. -2003 is the code Client gives an answer
	/// it cannot read (the app must update). ApiExceptControl hands the codes after ERROR_LOGIN_OVERLAP back to the caller,
	/// whose callbacks test literal codes (ErrorCode, StoreControl, GameControl, TutorialControl, MessageControl,
	/// LeagueControl, AttendanceSystemControl): so those constants carry these numbers, by name where one fits.
	/// </summary>
	public static class ApiCore
	{
		public const int ERROR_ACCESS_TOKEN = -2001;
		public const int ERROR_MASTERDATA_VERSION = -2002;
		public const int ERROR_APP_VERSION = -2003;
		public const int ERROR_LOGIN_OVERLAP = -2004;

		public const int ERROR_LOGIN_DATA = -3000;
		public const int ERROR_LOGIN_ADUID_AData = -3004;
		public const int ERROR_LOGIN_ADUID = -6009;
		public const int ERROR_LOGIN_AType = -3003;
		public const int ERROR_LOGIN_LuId = -3001;
		public const int ERROR_LOGIN_LData = -3002;
		public const int ERROR_LOGIN_LData2 = -6011;
		public const int ERROR_LOGIN_LData3 = -6019;
		public const int ERROR_LOGIN_DUPLICATE = -3005;
		public const int ERROR_LOGIN_ADUID_AData_CODE = -2110;
		public const int ERROR_USER_GNAME_GUID = -5002;
		public const int ERROR_SEND_USER_GNAME_MIN = -6023;
		public const int ERROR_SEND_USER_GNAME_FILTERED = -6024;
		public const int ERROR_SEND_USER_GNAME_MAX = -6025;
		public const int ERROR_SEND_USER_GNAME_ERROR = -5001;
		public const int ERROR_SEND_USER_GNAME_USED = -5000;
		public const int ERROR_TOBE_ADMINISTRATOR = -8008;
		public const int ERROR_STAGE_NEXT = -6002;
		public const int ERROR_FRIEND_LIMITED = -7010;
		public const int ERROR_FRIEND_EXIST_SEND_T = -8010;
		public const int ERROR_LEGION_NAME_MIN = -6026;
		public const int ERROR_LEGION_NAME_FILTERED = -6027;
		public const int ERROR_LEGION_NAME_MAX = -11002;
		public const int ERROR_LEGION_NAME_ERROR = -6030;
		public const int ERROR_LEGION_NAME_USED = -2505;
		public const int ERROR_LEGION_JOIN_ALREADY = -11003;
		public const int ERROR_LEGION_RANK_HUMAN_FEW = -11001;
		public const int ERROR_LEGION_GUID = -8026;
		public const int ERROR_CARD_MARKET_PRICE_MIN = -6018;
		public const int ERROR_CARD_MARKET_PRICE_MAX = -6031;
		public const int ERROR_MAIL_CONTENT_MIN = -12008;
		public const int ERROR_MAIL_CONTENT_MAX = -12009;
		public const int ERROR_REFRESHED_SERVER = -6007;
		public const int ERROR_BUY_VIP = -6001;
		public const int ERROR_BUY_VIP_EXPIRE = -6004;
	}
}
