namespace com.quaretra.project.app.view.scene.based
{
	public enum THEME_TYPE
	{
		DEFAULT = 0,
	}
}
