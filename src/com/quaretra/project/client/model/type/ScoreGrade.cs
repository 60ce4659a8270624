/*
 * Three star grades for each of three difficulties, plus None.
 */
namespace com.quaretra.project.client.model.type {
	//
	// Available Grades for score state
	//
	public enum ScoreGrade : int {
		None = -1,
		/// <summary>
		/// Follows None at -1, so grades run from 0 to 8.
		/// </summary>
		EASY_ONE_STAR,
		EASY_TWO_STAR,
		EASY_THREE_STAR,
		NORMAL_ONE_STAR,
		NORMAL_TWO_STAR,
		NORMAL_THREE_STAR,
		HARD_ONE_STAR,
		HARD_TWO_STAR,
		HARD_THREE_STAR,
	}
}
