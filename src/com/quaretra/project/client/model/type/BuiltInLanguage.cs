namespace com.quaretra.project.client.model.type
{
	/// <summary> The languages built into the app, by LocaleControl.LanguageBuiltInType. </summary>
	public static class BuiltInLanguage
	{
		public static class Type
		{
			public const Language ko = Language.koKR;
			public const Language en = Language.enUS;
		}
	}
}
