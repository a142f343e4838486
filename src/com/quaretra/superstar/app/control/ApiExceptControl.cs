using com.quaretra.superstar.client;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// The shared handler of a failed API call: an outdated client (-2003) gets the update popup,
	/// which quits; any other code the failure popup, which restarts the game. One popup at a time;
	/// Open and Close (NetworkControl's) clear that guard.
	/// </summary>
	public static class ApiExceptControl
	{
		const int CODE_CLIENT_UPDATED = -2003;

		static bool IsShowing;

		public static void Open()
		{
			IsShowing = false;
		}

		public static void Close()
		{
			IsShowing = false;
		}

		public static void Except()
		{
			Except(Client.NetworkHandler.lastErrorCode, null);
		}

		public static void Except(int code)
		{
			Except(code, null);
		}

		public static void Except(int code, string comment)
		{
			if (IsShowing)
				return;
			IsShowing = true;
			if (CODE_CLIENT_UPDATED == code)
				ViewControl.OpenClientUpdatedPopup();
			else
				ViewControl.OpenApiFailedLeavePopup(code, (pop, btn) => { IsShowing = false; SystemControl.Reset(); }, comment);
		}
	}
}
