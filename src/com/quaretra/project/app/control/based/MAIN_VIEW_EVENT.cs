namespace com.quaretra.project.app.control.based
{
	// Keys of the MainView's system events; negative so they never meet a view's own EVENT values.
	public enum MAIN_VIEW_EVENT
	{
		Back = -1,
		AppSuspend = -2,
		AppResume = -3,
	}
}
