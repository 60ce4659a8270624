namespace com.quaretra.project.client.model.type {
	//
	// Card Intensify Result (per material card)
	//
	public enum CardIntensifyResult : int {
		FAILED,
		SUCCESS,
	}
}
