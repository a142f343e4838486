using UnityEngine;
using com.quaretra.superstar.app.control.based;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// App lifecycle: Quit ends the app, Reset soft-restarts it through the Restart scene, and
	/// Close (run by Restart) tears down what Startup opened, in reverse order.
	/// </summary>
	public static class SystemControl
	{
		/// <summary>
		/// Seconds the app may stay in the background before coming back restarts it (0: never);
		/// from the config (TIMER_RESTART), read by Startup.
		/// </summary>
		public static float RestartDelay { get; set; }

		public static void Quit()
		{
			Application.Quit();
		}

		public static void Reset()
		{
			Restart.Open();
		}

		public static void Close()
		{
			SceneControl.Close();
			ViewControl.Close();
			NetworkControl.Close();
			AssetControl.Close();
			LoginControl.Close();
			SSP.Close();
			ObserverMap.Close();
		}
	}
}
