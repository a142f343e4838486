// Stand-in for the native bridge SystemBridgeCS (device answers from the platform side).
// The installed bundle's version comes from the settings STANDIN_BUNDLE_VERSION and
// STANDIN_BUNDLE_VERSION_CODE (defaults 1.0.0 and 1). Key material that the device build hides in
// native code is not recreated here: CopyStringManaged gives nothing (null).
using System;

public static class SystemBridgeCS
{
	public static string BundleVersion
	{
		get
		{
			string v = Environment.GetEnvironmentVariable("STANDIN_BUNDLE_VERSION");
			return string.IsNullOrEmpty(v) ? "1.0.0" : v;
		}
	}

	public static int BundleVersionCode
	{
		get
		{
			int code;
			return int.TryParse(Environment.GetEnvironmentVariable("STANDIN_BUNDLE_VERSION_CODE"), out code) ? code : 1;
		}
	}

	public static string CopyStringManaged(int id, int length)
	{
		return null;
	}
}
