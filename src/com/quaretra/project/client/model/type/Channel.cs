/*
 * Store channels. ANDROID is the only member and has the value 0.
 */
namespace com.quaretra.project.client.model.type {
	//
	// Store Channel
	//
	public enum Channel : int {
		ANDROID,
	}
}
