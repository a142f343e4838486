using System;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
	// A test of the program's start (GameBoot): an emptied data folder first, the program closed after.
	public abstract class StartTest : IDisposable
	{
		protected const string Popups = GameBoot.Popups;
		/// <summary>
		/// Saved before the test so Dispose can put it back, whatever the test set.
		/// </summary>
		readonly string savedRoot = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");

		protected StartTest()
		{
			GameBoot.Clean();
		}

		public void Dispose()
		{
			GameBoot.Shutdown();
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", savedRoot);
			// Cleared so a later test does not reach this test's server.
			Environment.SetEnvironmentVariable(TestServer.ENV_URL, null);
		}

		protected static GameObject Shown(string path)
		{
			GameObject go = GameBoot.Shown(path);
			// A null or destroyed object fails here, with the path in the message.
			Assert.True(go, "not on screen: " + path);
			return go;
		}

		protected static void Tap(string path)
		{
			Assert.True(UICamera.Click(Shown(path)), "tap refused: " + path);
		}
	}
}
