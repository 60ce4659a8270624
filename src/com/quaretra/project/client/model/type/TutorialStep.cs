namespace com.quaretra.project.client.model.type {
	//
	// Tutorial Step
	//
	public enum TutorialStep : int {
		/// <summary>
		/// Implicit values follow NONE, so AUTOSYNC_PLAY is 0 and PROFILE_SETTING is 1.
		/// </summary>
		NONE = -1,
		AUTOSYNC_PLAY,
		PROFILE_SETTING,
		TutorialStep2 = PROFILE_SETTING,	// the tutorial is complete once the profile is set
		TutorialStepEnd = PROFILE_SETTING,
	}
}
