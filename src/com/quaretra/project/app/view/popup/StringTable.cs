/*
 * Locale codes for the account popups, numbered without gaps from 91000001 to 91000041 in the
 * order listed, with one distinct code per constant.
 */
namespace com.quaretra.project.app.view.popup
{
	/// <summary>
	/// Locale codes (LocaleControl.GetString) of the account popups. The real numbers are not in the scripts: they were
	/// numbered once from 91000001 in this order, the server stand-in's LocaleData is to hold the same codes.
	/// </summary>
	public static class StringTable
	{
		public static class ID
		{
			/// <summary>
			/// A new code goes after the last one, as 91000042, so the run stays gapless and no two
			/// names share a value.
			/// </summary>
			public const int InputError_SpaceCharacter = 91000001;
			public const int InputError_WrongLength = 91000002;
			public const int PopupPrompt_Complete_1 = 91000003;
			public const int PopupPrompt_IncorrectPassword_1 = 91000004;
			public const int PopupPrompt_Password_1 = 91000005;
			public const int PopupPrompt_Password_2 = 91000006;
			public const int PopupPrompt_Password_3 = 91000007;
			public const int PopupPrompt_Password_4 = 91000008;
			/// <summary>
			/// The suffix in a name is not its place in the run: Password_8 follows Password_4 with
			/// the next number, 91000009.
			/// </summary>
			public const int PopupPrompt_Password_8 = 91000009;
			public const int PopupPrompt_Password_9 = 91000010;
			public const int PopupPrompt_Password_10 = 91000011;
			/// <summary>
			/// Names from here are grouped by popup, each group's codes consecutive: change_profile
			/// takes 91000012 to 91000016, and the nickname input takes 91000017 to 91000022.
			/// </summary>
			public const int Popup_change_profile_icon = 91000012;
			public const int Popup_change_profile_title = 91000013;
			public const int Popup_change_profile_message = 91000014;
			public const int Popup_change_profile_btn_ok = 91000015;
			public const int Popup_change_profile_btn_cancel = 91000016;
			public const int Popup_input_title_icon_change_nickname = 91000017;
			public const int Popup_input_title_message_change_nickname = 91000018;
			public const int Popup_input_content_message_change_nickname = 91000019;
			public const int Popup_input_btn_change_nickname = 91000020;
			public const int Popup_input_btn_change_nickname_with_gem = 91000021;
			public const int Popup_input_btn_cancel_change_nickname = 91000022;
			/// <summary>
			/// The nickname confirm takes 91000023 to 91000029, and the duplicated notice takes
			/// 91000030 to 91000034.
			/// </summary>
			public const int Popup_confirm_title_icon_change_nickname = 91000023;
			public const int Popup_confirm_title_message_change_nickname = 91000024;
			public const int Popup_confirm_content_message_change_nickname_1 = 91000025;
			public const int Popup_confirm_content_message_change_nickname_2 = 91000026;
			public const int Popup_confirm_btn_change_nickname = 91000027;
			public const int Popup_confirm_btn_change_nickname_with_gem = 91000028;
			public const int Popup_confirm_btn_cancel_change_nickname = 91000029;
			public const int Popup_notice_title_icon_duplicated = 91000030;
			public const int Popup_notice_title_message_duplicated = 91000031;
			public const int Popup_notice_content_message_duplicated_1 = 91000032;
			public const int Popup_notice_content_message_duplicated_2 = 91000033;
			public const int Popup_notice_btn_duplicated = 91000034;
			/// <summary>
			/// The password change takes the last seven, 91000035 to 91000041.
			/// </summary>
			public const int Popup_input_title_icon_change_password = 91000035;
			public const int Popup_input_title_message_change_password = 91000036;
			public const int Popup_input_btn_change_password = 91000037;
			public const int Popup_notice_title_icon_change_password_success = 91000038;
			public const int Popup_notice_btn_change_password_success = 91000039;
			public const int Popup_notice_title_icon_change_password_fail = 91000040;
			public const int Popup_notice_btn_change_password_fail = 91000041;
		}
	}
}
