/*
 * Integer locale codes for game strings. Every constant's value is the digits in its own name,
 * e.g. UI_20903002 holds 20903002, so a code can be read from the name alone.
 */
namespace com.quaretra.project.app.view.popup
{
	/// <summary> Locale codes (LocaleControl.GetString) of the game strings: the name carries the code. </summary>
	public static class GameString
	{
		public static class ID
		{
			/// <summary>
			/// The one CH code comes first, and the UI codes follow in ascending order, so a new
			/// one goes where its number falls.
			/// </summary>
			public const int CH_18031003 = 18031003;
			public const int UI_11031301 = 11031301;
			public const int UI_11080301 = 11080301;
			public const int UI_11080302 = 11080302;
			public const int UI_11080402 = 11080402;
			public const int UI_11080403 = 11080403;
			public const int UI_11330301 = 11330301;
			public const int UI_11330302 = 11330302;
			public const int UI_12420101 = 12420101;
			public const int UI_12420201 = 12420201;
			public const int UI_12420301 = 12420301;
			public const int UI_12420302 = 12420302;
			public const int UI_12420401 = 12420401;
			public const int UI_20101001 = 20101001;
			public const int UI_20102001 = 20102001;
			public const int UI_20103001 = 20103001;
			public const int UI_20104001 = 20104001;
			public const int UI_20901001 = 20901001;
			public const int UI_20902001 = 20902001;
			public const int UI_20903001 = 20903001;
			public const int UI_20903002 = 20903002;
			public const int UI_20904001 = 20904001;
			public const int UI_20904002 = 20904002;
			public const int UI_21001001 = 21001001;
			public const int UI_21002001 = 21002001;
			public const int UI_21003001 = 21003001;
			public const int UI_21004001 = 21004001;
		}
	}
}
