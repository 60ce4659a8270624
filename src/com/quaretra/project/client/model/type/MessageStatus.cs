namespace com.quaretra.project.client.model.type {
	//
	// Message status in Mail box
	//
	public enum MessageStatus {
		/// <summary>
		/// UNCONFIRMED is 0, so an unset status reads as unconfirmed.
		/// </summary>
		UNCONFIRMED,
		OPENED,
		DELETED,
		EXPIRED
	}
}
