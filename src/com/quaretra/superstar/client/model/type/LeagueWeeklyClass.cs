/*
 * Enumerates twelve weekly league classes, A through L, valued zero to eleven.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum LeagueWeeklyClass
	{
		CLASS_A,
		CLASS_B,
		CLASS_C,
		CLASS_D,
		CLASS_E,
		CLASS_F,
		CLASS_G,
		CLASS_H,
		CLASS_I,
		CLASS_J,
		CLASS_K,
		CLASS_L
	}
}
