/*
 * Two locale-style language members; koKR is zero and thus the default value.
 */
namespace com.quaretra.project.client.model.type
{
	public enum Language
	{
		koKR, 
		enUS
	}
}
