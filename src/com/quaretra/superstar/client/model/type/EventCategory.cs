/*
 * Enumerates ten event categories, numbered from zero in declared order, so inserting a member
 * shifts every later value.
 */
namespace com.quaretra.superstar.client.model.type
{
	public enum EventCategory
	{
		PURCHASE_RP,
		PURCHASE_DIAMOND,
		DAILY_PURCHASE_RP,
		DAILY_PURCHASE_DIAMOND,
		CONSUME_RP,
		CONSUME_DIAMOND,
		DAILY_CONSUME_RP,
		DAILY_CONSUME_DIAMOND,
		PLAY,
		ATTENDANCE
	}
}
