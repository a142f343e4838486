/*
 * Enumerates the three states a game can report: START, FAILED and COMPLETE.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum GameStatus
	{
		START,
		FAILED,
		COMPLETE
	}
}
