namespace com.quaretra.project.app.control.to
{
	/// <summary> BroadcastTunnel&lt;int, bool&gt; keys: who locks the screen (true) or frees it (false). </summary>
	public enum TunnelEvent
	{
		SCREEN_LOCK_POPU = 1,
		SCREEN_LOCK_FADE,
		SCREEN_LOCK_LOAD,
		SCREEN_LOCK_WAIT,
		SCREEN_LOCK_SCEN,
	}
}
