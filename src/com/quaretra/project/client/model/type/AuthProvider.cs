/*
 * Login providers as ints: TEMP is 0 and LOCAL is 1.
 */
namespace com.quaretra.project.client.model.type {
	//
	// Login Provider
	//
	public enum AuthProvider : int {
		TEMP,
		LOCAL,
	}
}
