using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	// A CDN on 127.0.0.1 (a free port) and a data folder of the test's own.
	public class WWWFileTests : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own data folder, so downloads never carry over between
		/// tests.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "fwtest-" + Guid.NewGuid().ToString("N"));
		readonly string savedRoot = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
		readonly HttpListener http = new HttpListener();
		readonly Dictionary<string, string> files = new Dictionary<string, string>();
		readonly string baseUrl;
		int hits;

		public WWWFileTests()
		{
			// The data path is redirected before Host.Reset, so the reset already sees the test
			// folder. Dispose restores the previous value.
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", root);
			Host.Reset();
			// Port 0 makes the OS pick a free port. The listener is stopped so that HttpListener
			// can bind to that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			baseUrl = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			http.Prefixes.Add(baseUrl);
			http.Start();
			// The server runs on another thread. GetContext throws once Dispose closes the
			// listener, which ends the loop.
			Task.Run(Serve);
		}

		void Serve()
		{
			for (;;) {
				HttpListenerContext ctx;
				try { ctx = http.GetContext(); } catch (Exception) { return; }
				string body;
				lock (files) {
					// Every request counts, including 404s. The count is locked because the test
					// thread reads it.
					hits++;
					files.TryGetValue(ctx.Request.Url.AbsolutePath, out body);
				}
				// An unknown path gets a 404 with an empty body.
				ctx.Response.StatusCode = body == null ? 404 : 200;
				byte[] data = Encoding.UTF8.GetBytes(body ?? "");
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			http.Close();
			Host.Reset();
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", savedRoot);
			Directory.Delete(root, true);
		}

		// As the content controls build it: the URL's query is the version.
		WWWFile.DownloadPath PathOf(string name)
		{
			string url = baseUrl + name;
			// The file name drops the query, so every version of a file shares one local path.
			return new WWWFile.DownloadPath(url, UnityPath.DocumentPath + "/ss/image/" + name.Split('?')[0], UriQuery.ExtractQueryText(url));
		}

		// As AssetControl.OnDownloadMusic: the path's locations, saved to its file (option 50).
		static WWWFile.Result Load(WWWFile.DownloadPath path)
		{
			WWWFile.Result got = null;
			WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.UTF8, path._UnsafeAccess_FilePath(), path._UnsafeAccess_Version(), path._UnsafeAccess_Locations(), 50, WWWFile.ORDER.REMOVE, r => got = r);
			// This waits up to about 5000 frames of 1 ms each, pumping frames so the download
			// callback can run.
			for (int i = 0; i < 5000 && got == null; i++) {
				Host.Frame();
				Thread.Sleep(1);
			}
			Assert.NotNull(got);
			return got;
		}

		int Hits { get { lock (files) return hits; } }

		[Fact]
		public void DownloadsOnceAVersionAndAgainForANewOne()
		{
			files["/a.txt"] = "one";
			WWWFile.DownloadPath v1 = PathOf("a.txt?v=1");
			string file = v1._UnsafeAccess_FilePath();
			Assert.False(WWWFile.DownloadPathExists(v1));
			Assert.True(Load(v1).Value.IsSucceed);
			Assert.Equal((1, "one"), (Hits, File.ReadAllText(file)));
			Assert.True(WWWFile.DownloadPathExists(v1));

			files["/a.txt"] = "two";
			// Same version: no request is made, and the file keeps "one" even though the server
			// now has "two".
			Assert.True(Load(PathOf("a.txt?v=1")).Value.IsSucceed);
			Assert.Equal((1, "one"), (Hits, File.ReadAllText(file)));

			WWWFile.DownloadPath v2 = PathOf("a.txt?v=2");
			Assert.False(WWWFile.DownloadPathExists(v2));
			Assert.True(Load(v2).Value.IsSucceed);
			// A new version is fetched again, overwrites the same file and records "v=2" beside
			// it.
			Assert.Equal((2, "two", "v=2"), (Hits, File.ReadAllText(file), WWWFile.ReadVersion(WWWFile.MakeVersionPath(file))));
		}

		[Fact]
		public void AMissingFileReportsItsErrorAndSavesNothing()
		{
			WWWFile.DownloadPath path = PathOf("missing.txt?v=1");
			WWWFile.Result ret = Load(path);
			Assert.False(ret.Value.IsSucceed);
			Assert.Contains("404", ret.Value.Error);
			Assert.Contains("404", ret.Value.Except.Message);
			// A failed download leaves neither a file nor a recorded version.
			Assert.False(File.Exists(path._UnsafeAccess_FilePath()));
			Assert.False(WWWFile.DownloadPathExists(path));
		}
	}
}
