/*
 * Enumerates nine item categories; CARD_PACK_EVENT comes last, so its value is eight.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum ItemCategory
	{
		CARD_PACK_NORMAL,
		CARD_PACK_PREMIUM,
		CARD_PACK_SPECIAL,
		CARD_INVENTORY_EXPAND,
		DIAMOND,
		RHYTHM_POINT,
		HEADPHONE,
		NICKNAME_CHANGER,
		CARD_PACK_EVENT
	}
}
