/*
 * Five icon kinds; NORMAL is zero, so an unset IconType reads as NORMAL.
 */
namespace com.quaretra.project.client.model.type
{
	public enum IconType
	{
		NORMAL, 
		CARD, 
		CARD_PACK, 
		GIFT_BOX, 
		BIRTH_DAY
	}
}
