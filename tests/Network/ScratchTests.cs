using System;
using System.IO;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using Tests.Support;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.Network
{
	public class ScratchTests
	{
		readonly ITestOutputHelper o;
		public ScratchTests(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Boot()
		{
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", "/tmp/n2/data");
			Host.Reset();
			var sw = System.Diagnostics.Stopwatch.StartNew();
			using (var s = GameServer.Server.Start(0, "/tmp/n2/sdata"))
			{
				Client.endpoint = s.Url; bool t = false;
				TimeControl.Open(h => t = h.isSucceed);
				Assert.True(TestServer.Pump(() => t));
				AssetControl.Open(false);
				bool ok = Host.RunUntil(() => { NetworkControl.Update(); return AssetControl.State == AssetControl.STATE.Done || AssetControl.State == AssetControl.STATE.Except; }, 100000);
				o.WriteLine("asset " + AssetControl.State + " " + sw.ElapsedMilliseconds);
				object su = null, li = null;
				LoginControl.SignUp(0, "Tester", 1, r => su = r);
				TestServer.Pump(() => su != null);
				o.WriteLine("signup " + su + " " + sw.ElapsedMilliseconds);
				LoginControl.LoginAuto((r, l) => li = r);
				Host.RunUntil(() => { NetworkControl.Update(); return li != null; }, 100000);
				o.WriteLine("login " + li + " " + sw.ElapsedMilliseconds + " " + UserControl.Nickname);
			}
		}
	}
}
