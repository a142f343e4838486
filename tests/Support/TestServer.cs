// Test support: the game server stand-in (stubs/GameServer) for one test, on a free loopback port.
using System;
using System.Diagnostics;
using System.Threading;
using com.quaretra.superstar.client;

namespace Tests.Support
{
	/// <summary>
	/// Starts the game server stand-in in-process on a free 127.0.0.1 port and points the game at it:
	/// GAME_SERVER_URL (where the game fetches its version text, which names the API and ranking
	/// addresses) and Client.endpoint (the API address, for a test that skips the start-up).
	/// Dispose stops the server and clears both. Use: using (TestServer server = TestServer.Start()) { ... }
	/// </summary>
	public sealed class TestServer : IDisposable
	{
		public const string ENV_URL = "GAME_SERVER_URL";

		/// <summary>The running server (Url, Port, ClockOffsetMs to move its time).</summary>
		public GameServer.Server Server { get; private set; }

		public string Url { get { return Server.Url; } }

		public static TestServer Start()
		{
			TestServer t = new TestServer { Server = GameServer.Server.Start(0) };
			Environment.SetEnvironmentVariable(ENV_URL, t.Url);
			Client.endpoint = t.Url;
			return t;
		}

		/// <summary>Runs the client's reply pump (as NetworkControl.Update does each frame) until done
		/// holds; false after timeoutMs.</summary>
		public static bool Pump(Func<bool> done, int timeoutMs = 10000)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done())
			{
				if (sw.ElapsedMilliseconds > timeoutMs)
					return false;
				Client.NetworkHandler.updateDispose();
				Thread.Sleep(1);
			}
			return true;
		}

		public void Dispose()
		{
			Server.Dispose();
			Environment.SetEnvironmentVariable(ENV_URL, null);
			Client.endpoint = null;
		}
	}
}
