namespace com.quaretra.project.client.model.type {
	//
	// Card Grade, lowest first (NON: no card, EMPTY: empty slot)
	//
	public enum CardGrade : int {
		EMPTY = -2,
		NON = -1,
		C,
		B,
		A,
		S,
		SR,
		R,
	}
}
