// Stand-in for the ads/analytics SDK (Tapjoy) and the maker's bridge to it, SYSALIXTapjoyControl
// (no SDK and no network here): every call is accepted and does nothing.

public static class SYSALIXTapjoyControl
{
	public static void TrackEvent(string name, long value) { }
	public static void TrackEvent(string category, string name, long value) { }
	public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { }
	public static void TrackEvent(string category, string name, string parameter1, string parameter2, string valueName, long value) { }
	public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2, string value3Name, long value3) { }
	public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) { }
	public static void SetUserLevel(int level) { }
	public static void SetUserCohortVariable(int index, string value) { }
}

// The SDK's namespace: PopupControl and AssetControl import it and use no type of it. A referenced
// assembly shows a namespace only through a type, hence this one.
namespace Tapjoy
{
	internal static class SdkNamespace { }
}
