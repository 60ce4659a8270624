/*
 * Three positions, numbered 0 to 2 by default enum ordering.
 */
namespace com.quaretra.project.client.model.type {
	public enum PositionType : int {
		VOCAL,
		DANCE,
		RHYTHM
	}
}
