/*
 * Integer codes naming popups, numbered consecutively from 0 to 5.
 */
namespace com.quaretra.project.client.model.type {
//
// Popup code
//
	public static class PopupCodes {
		/// <summary>
		/// Plain int constants, so they compare with any int without a cast.
		/// </summary>
		public const int THEME_EXHCANGE_QUESTION = 0;
		public const int THEME_EXCHANGE_NO_MORE_THEME = 1;
		public const int THEME_EXCHANGE_NOT_ENOUGH = 2;
		public const int THEME_EXCHANGE_NO_GROUP = 3;
		public const int THEME_EXHCHANGE_SPECIAL_QUESTION = 4;
		public const int NOTICE_STARLEAGUE_START_ERROR = 5;
	}
}
