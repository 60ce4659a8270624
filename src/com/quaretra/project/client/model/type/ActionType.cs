/*
 * Values run from 0 for ENTRY to 8 for CARD_INTENSIFY, in declaration order.
 */
namespace com.quaretra.project.client.model.type {
	//
	// Special Store Trigger Action
	//
	public enum ActionType : int {
		ENTRY,
		SHORTAGE_HEADPHONE,
		CHALLENGE_FAILED,
		CHALLENGE_SUCCEED,
		UNLOCK_MISSION,
		GAME_CLEAR,
		GAME_OVER,
		CARD_UPGRADE,
		CARD_INTENSIFY,
	}
}
