using System;
using System.Diagnostics;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Server time. Open and Refresh fetch the server's clock (Unix ms); after that RealTime runs on
	/// a monotonic timer from that point, and RealTimeBySystem on the device clock plus the offset
	/// measured then, so the two drift apart when the device clock is changed. Before the first
	/// fetch both are the device clock.
	/// </summary>
	public static class TimeControl
	{
		public static bool IsOpened { get; private set; }

		static long ServerMsAtSync = SystemMs;
		static long SystemOffsetMs;
		static readonly Stopwatch SinceSync = Stopwatch.StartNew();

		static long SystemMs { get { return TimeExtension.DateTimeToUnixTimeMs(DateTime.UtcNow); } }

		public static long RealTimeMs { get { return ServerMsAtSync + SinceSync.ElapsedMilliseconds; } }
		public static DateTime RealTime { get { return RealTimeMs.MsToDateTime(); } }
		public static DateTime RealTimeBySystem { get { return (SystemMs + SystemOffsetMs).MsToDateTime(); } }

		public static long CurrentTimeMs { get { return RealTimeMs; } }
		public static DateTime CurrentTime { get { return RealTime; } }
		public static int CurrentDayOfMonth { get { return CurrentTime.Day; } }

		/// <summary>
		/// The first fetch; the callback gets the request's handler (NetworkControl reads it as the
		/// server-status check).
		/// </summary>
		public static void Open(Action<Client.NetworkHandler> callback)
		{
			Fetch(callback, true);
		}

		public static void Refresh(Action<Client.NetworkHandler> callback, bool isIgnoreAsset)
		{
			Fetch(callback, isIgnoreAsset);
		}

		static void Fetch(Action<Client.NetworkHandler> callback, bool isIgnoreAsset)
		{
			Platform.getTimestamp((Client.NetworkHandler handle, long serverMs) =>
			{
				if (handle.isSucceed)
				{
					ServerMsAtSync = serverMs;
					SinceSync.Restart();
					SystemOffsetMs = serverMs - SystemMs;
					IsOpened = true;
				}
				if (null != callback)
					callback(handle);
			}, isIgnoreAsset);
		}

		public static void Close()
		{
			IsOpened = false;
			ServerMsAtSync = SystemMs;
			SinceSync.Restart();
			SystemOffsetMs = 0;
		}
	}
}
