namespace com.quaretra.project.app.control.based
{
	// Keys of the SceneView's system events; negative so they never meet a view's own EVENT values.
	public enum SYSTEM_EVENT
	{
		Back = -1,
		Layout = -2,
		AppSuspend = -3,
		AppResume = -4,
	}
}
