/*
 * Icon, months, consecutive-day count and quantity for one row.
 */
namespace com.quaretra.superstar.client.model.asset {
	public class AttendanceConsecutiveData : IAsset {
		public short iconType;
		public short icon;
		public short months;
		public short consecutive;
		public int quantity;
	}
}
