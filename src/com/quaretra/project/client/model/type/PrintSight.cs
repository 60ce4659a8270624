/*
 * Screens with explicit values 0 to 5, independent of declaration order.
 */
namespace com.quaretra.project.client.model.type {
	public enum PrintSight : int {
		LOBBY = 0,
		SELECT_MUSIC = 1,
		INGAME = 2,
		RESULT = 3,
		INVENTORY = 4,
		CARD_BOOK = 5,
	}
}
