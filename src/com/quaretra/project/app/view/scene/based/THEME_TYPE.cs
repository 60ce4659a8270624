/*
 * Theme codes as short constants; only DEFAULT, worth 0, exists.
 */
namespace com.quaretra.project.app.view.scene.based
{
	public static class THEME_TYPE
	{
		public const short DEFAULT = 0;
	}
}
