namespace com.quaretra.project.client.model.type
{
	/// <summary>
	/// Client-agent error codes of the server's answers. The real table is not in the scripts: each value was picked once
	/// and the server stand-in (stubs/GameServer/ErrorCodes.cs) answers the same numbers.
	/// </summary>
	public static class ErrorCode
	{
		public const int CLIENT_AGENT_LOGIN_FAILED = -3000;
		public const int CLIENT_AGENT_LOGIN_NOT_FOUND = -3001;
		public const int CLIENT_AGENT_LOGIN_BAD_PASSWORD = -3002;
		public const int CLIENT_AGENT_INVALID_AUTH_TYPE = -3003;
		public const int CLIENT_AGENT_CREATE_AUTH_FAILED = -3004;
		public const int CLIENT_AGENT_USER_EXISTS_ALREADY = -3005;
		public const int CLIENT_AGENT_DUPLICATE_NICKNAME = -5000;
		public const int CLIENT_AGENT_INVALID_NICKNAME = -5001;
		public const int CLIENT_AGENT_USER_NOT_FOUND = -5002;
	}
}
