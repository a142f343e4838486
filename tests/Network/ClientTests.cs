using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using Newtonsoft.Json.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;

namespace Tests.Network
{
	// The client's error paths, against an HTTP server of the test's own on 127.0.0.1 (a free port)
	// that answers as each test sets. Replies complete through the game's per-frame pump.
	public class ClientTests : IDisposable
	{
		readonly HttpListener http = new HttpListener();
		readonly List<JObject> seen = new List<JObject>();
		// status, body, delay in ms
		Func<JObject, (int, string, int)> answer = r => (200, Reply(0), 0);

		public ClientTests()
		{
			Host.Reset();
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			http.Prefixes.Add(url);
			http.Start();
			Task.Run(Serve);
			Client.instance.stopAll();
			Client.instance.pause(false);
			Handler.updateDisposeEnabled = true;
			Client.endpoint = url;
			Client.userObjectID = 7;
			Client.accessToken = "t1";
		}

		public void Dispose()
		{
			Client.instance.stopAll();
			Client.endpoint = null;
			http.Close();
			Host.Reset();
		}

		async Task Serve()
		{
			for (;;) {
				HttpListenerContext ctx;
				try { ctx = await http.GetContextAsync(); } catch (Exception) { return; }
				_ = Task.Run(async () => {
					try {
						JObject req = JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
						lock (seen) seen.Add(req);
						(int status, string body, int delay) = answer(req);
						await Task.Delay(delay);
						ctx.Response.StatusCode = status;
						byte[] data = Encoding.UTF8.GetBytes(body);
						ctx.Response.OutputStream.Write(data, 0, data.Length);
						ctx.Response.Close();
					} catch (Exception) { }
				});
			}
		}

		static string Reply(int code, string result = "null", string invoke = "[]")
		{
			return "{\"code\":" + code + ",\"result\":" + result + ",\"invoke\":" + invoke + "}";
		}

		[Fact]
		public void HttpErrorAndTimeout()
		{
			// An HTTP error: FailedHttp with the status; the callback still gets a response to read.
			answer = r => (503, "busy", 0);
			Handler h = null;
			List<PurchaseEventStatus> list = new List<PurchaseEventStatus>();
			Store.getPurchaseEvent((handle, l) => { h = handle; list = l; });
			Assert.True(TestServer.Pump(() => h != null));
			Assert.Equal(Handler.STATUS.FailedHttp, h.status);
			Assert.True(h.isFailed && !h.isSucceed && !h.isCanceled);
			Assert.Contains("503", h.httpErrorStatus);
			Assert.Null(list);
			Assert.Equal(h.code, Handler.lastErrorCode);

			// No answer within the handler's time: FailedTimeout.
			answer = r => (200, Reply(0, "5"), 3000);
			h = null;
			Platform.getTimestamp((handle, ms) => h = handle).setTimer(0.3f, -1);
			Assert.True(TestServer.Pump(() => h != null, 2500));
			Assert.Equal(Handler.STATUS.FailedTimeout, h.status);
			Assert.True(h.isFailed);
		}

		[Fact]
		public void ServerCodeAndInvokes()
		{
			// A reply with code < 0 fails with that code.
			answer = r => (200, Reply(-2003, "5"), 0);
			Handler h = null;
			long time = -1;
			Platform.getTimestamp((handle, ms) => { h = handle; time = ms; });
			Assert.True(TestServer.Pump(() => h != null));
			Assert.True(h.isFailed && !h.isSucceed);
			Assert.Equal(-2003, h.code);
			Assert.Equal(-2003, Handler.lastErrorCode);
			Assert.Equal(0, time);

			// An invoke of refreshAccessToken replaces the token that later requests send.
			answer = r => (200, Reply(0, "null", "[{\"method\":\"refreshAccessToken\",\"params\":[\"t2\"]},{\"method\":\"sendCardPackInPostBox\",\"params\":[]}]"), 0);
			Client.IsNewMessage = false;
			h = null;
			PostBox.pullNoticeMessage(handle => h = handle);
			Assert.True(TestServer.Pump(() => h != null));
			Assert.True(h.isSucceed);
			Assert.Equal("t2", Client.accessToken);
			Assert.True(Client.IsNewMessage);
			h = null;
			answer = r => (200, Reply(0), 0);
			PostBox.pullNoticeMessage(handle => h = handle);
			Assert.True(TestServer.Pump(() => h != null));
			lock (seen) Assert.Equal("t2", (string)seen[seen.Count - 1]["params"][1]);
		}

		[Fact]
		public void StopAllAndHeldPump()
		{
			// While play holds the pump (IngameScene), a reply waits; it arrives once released.
			Handler.updateDisposeEnabled = false;
			Handler h = null;
			PostBox.pullNoticeMessage(handle => h = handle);
			Assert.False(TestServer.Pump(() => h != null, 300));
			Handler.updateDisposeEnabled = true;
			Assert.True(TestServer.Pump(() => h != null));
			Assert.True(h.isSucceed);

			// stopAll cancels what is in flight: the callback runs once, canceled, and the late
			// reply is dropped.
			answer = r => (200, Reply(0, "5"), 300);
			int calls = 0;
			h = null;
			Platform.getTimestamp((handle, ms) => { calls++; h = handle; });
			Assert.True(TestServer.Pump(() => { lock (seen) return seen.Count == 2; }));
			Client.instance.stopAll();
			Assert.True(h.isCanceled && !h.isFailed && !h.isSucceed);
			Assert.False(TestServer.Pump(() => calls > 1, 600));
			Assert.Equal(1, calls);
		}
	}
}
