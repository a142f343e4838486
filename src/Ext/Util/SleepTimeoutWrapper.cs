using UnityEngine;

/// <summary>
/// Screen-sleep policy: keep the screen on (play) or follow the system setting (menus).
/// UpdateSystemSetting, called per frame, re-applies the chosen policy if something changed it.
/// </summary>
public static class SleepTimeoutWrapper
{
	static int Wanted = SleepTimeout.SystemSetting;

	public static void SetNeverSleep()
	{
		Apply(SleepTimeout.NeverSleep);
	}

	public static void SetSystemSetting()
	{
		Apply(SleepTimeout.SystemSetting);
	}

	public static void UpdateSystemSetting()
	{
		if (Screen.sleepTimeout != Wanted) {
			Screen.sleepTimeout = Wanted;
		}
	}

	static void Apply(int value)
	{
		Wanted = value;
		Screen.sleepTimeout = value;
	}
}
