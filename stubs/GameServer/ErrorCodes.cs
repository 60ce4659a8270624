// Game server stand-in: the negative answer codes, each named after the client constant or case it meets.
namespace GameServer
{
	public static class ErrorCodes
	{
		// com.quaretra.project.client.api.ApiCore
		public const int NO_SUCH_API = -1000;				// no client constant: an unknown clazz or method
		public const int ERROR_ACCESS_TOKEN = -2001;			// ApiCore.ERROR_ACCESS_TOKEN (client logs in again, retries)

		// com.quaretra.project.client.model.type.ErrorCode
		public const int CLIENT_AGENT_LOGIN_FAILED = -3000;			// ErrorCode.CLIENT_AGENT_LOGIN_FAILED (no such login)
		public const int CLIENT_AGENT_LOGIN_NOT_FOUND = -3001;		// ErrorCode.CLIENT_AGENT_LOGIN_NOT_FOUND (authentication without account)
		public const int CLIENT_AGENT_LOGIN_BAD_PASSWORD = -3002;	// ErrorCode.CLIENT_AGENT_LOGIN_BAD_PASSWORD (also Account.leave -3002)
		public const int CLIENT_AGENT_INVALID_AUTH_TYPE = -3003;	// ErrorCode.CLIENT_AGENT_INVALID_AUTH_TYPE
		public const int CLIENT_AGENT_USER_EXISTS_ALREADY = -3005;	// ErrorCode.CLIENT_AGENT_USER_EXISTS_ALREADY
		public const int CLIENT_AGENT_DUPLICATE_NICKNAME = -5000;	// ErrorCode.CLIENT_AGENT_DUPLICATE_NICKNAME (= UserControl case -5000)
		public const int CLIENT_AGENT_INVALID_NICKNAME = -5001;		// ErrorCode.CLIENT_AGENT_INVALID_NICKNAME (= UserControl case -5001)
		public const int CLIENT_AGENT_USER_NOT_FOUND = -5002;		// ErrorCode.CLIENT_AGENT_USER_NOT_FOUND (= UserControl case -5002)

		// Literal cases in the client's controls
		public const int DIAMOND_SHORTAGE = -6001;			// StoreControl / AttendanceSystemControl case -6001
		public const int HEADPHONE_SHORTAGE = -6002;		// GameControl case -6002
		public const int RHYTHM_POINT_SHORTAGE = -6004;		// StoreControl case -6004 (gold)
		public const int ITEM_UPDATE = -6007;				// StoreControl case -6007 (no such product)
		public const int BUY_COUNT_LIMIT = -6018;			// StoreControl case -6018
		public const int INVALID_PURCHASE = -6019;			// StoreControl.IAP_ParseCheckCode case -6019 (no such purchase)
		public const int COIN_SHORTAGE = -6031;				// StoreControl case -6031
		public const int INVENTORY_FULL = -7010;			// MessageControl case -7010
		public const int TUTORIAL_STEP_DUPLICATED = -8008;	// TutorialControl case -8008
		public const int TUTORIAL_ALREADY = -8010;			// TutorialControl case -8010
		public const int STAR_DAY_MISMATCH = -8026;			// GameControl case -8026
		public const int NOT_REWARD_TIMING = -11001;		// LeagueControl case -11001
		public const int REWARD_PERIOD_OVER = -11002;		// LeagueControl case -11002
		public const int ALREADY_HAS_REWARD = -11003;		// LeagueControl case -11003
		public const int ATTENDANCE_NOT_ENOUGH = -12008;	// AttendanceSystemControl case -12008
		public const int ATTENDANCE_ALREADY = -12009;		// AttendanceSystemControl case -12009
	}
}
