namespace com.quaretra.project.client.model.type {
	//
	// Available message type to send
	//
	public enum MessageType : int {
		CARD = 0,
		/// <summary>
		/// Values after CARD follow in order, so inserting shifts later numbers.
		/// </summary>
		NOTICE,
		EVENT,
		GIFT,
	}
}
