/*
 * Three game states; START is zero, so an unset GameStatus reads as START.
 */
namespace com.quaretra.project.client.model.type
{
	public enum GameStatus
	{
		START, 
		FAILED, 
		COMPLETE
	}
}
