/*
 * Fifteen weekly classes: CLASS_A is fixed at 0 and each following member counts up by one, ending
 * with CLASS_O at 14.
 */
namespace com.quaretra.project.client.model.type
{
	public enum LeagueWeeklyClass
	{
		CLASS_A = 0, 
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
		CLASS_L, 
		CLASS_M, 
		CLASS_N, 
		CLASS_O
	}
}
