/*
 * Chart difficulties as ints: EASY is 0, NORMAL is 1, HARD is 2.
 */
namespace com.quaretra.project.client.model.type {
	//
	// Chart Difficulty
	//
	public enum Difficult : int {
		EASY,
		NORMAL,
		HARD,
	}
}
