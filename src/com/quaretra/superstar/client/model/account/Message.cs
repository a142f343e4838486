/*
 * One message with sender, subject, status and expiry; provideItem and quantity are nullable, so
 * it may carry no item.
 */
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Message {
		public long objectID;
		public ItemCategory? provideItem;
		public int? quantity;
		public string sender;
		public MessageType type;
		public string subject;
		public string description;
		public MessageStatus status;
		public long expiredAt;
	}
}
