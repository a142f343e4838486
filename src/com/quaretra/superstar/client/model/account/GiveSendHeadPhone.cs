using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	/// <summary>
	/// provideItem left as null targets the pointed user's headphones. Sending Item.None gets a
	/// bad-request reply.
	/// </summary>
	public class GiveSendHeadPhone {
		public long senderID { get; set; }
		public int quantity { get; set; }

		/// <summary>
		///  Optional(nullable)<br />
		///  <br />
		///  - if you send null to this, then, currently pointed User's headphone quantity will be changed. 
		///  - else if you give value of Item.None then return BADREQUEST
		/// </summary>
		public ItemCategory? provideItem { get; set; }
	}
}
