/*
 * Enumerates seven icon kinds, valued zero to six in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum IconType
	{
		NORMAL,

		CARD,

		CARD_PACK,

		GIFT_BOX,

		BIRTH_DAY,

		REAL,

		OTHER
	}
}
