// Stand-in for the Unity engine's WWW URL loader (the engine is not on this machine): http/https through
// HttpClient, file:// from disk, in the background; polled through isDone as in the engine.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<byte[]> task;

		public WWW(string url)
		{
			this.url = url;
			task = Fetch(url, cancel.Token);
		}

		static async Task<byte[]> Fetch(string url, CancellationToken ct)
		{
			Uri uri = new Uri(url);
			if (uri.IsFile) return await File.ReadAllBytesAsync(uri.LocalPath, ct);
			using (HttpResponseMessage response = await http.GetAsync(uri, ct))
			{
				if (!response.IsSuccessStatusCode)
					throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync(ct);
			}
		}

		public string url { get; }
		public bool isDone { get { return task.IsCompleted; } }
		// Whole-transfer progress: 0 while loading, 1 when done.
		public float progress { get { return task.IsCompleted ? 1f : 0f; } }

		public string error
		{
			get
			{
				if (task.IsCanceled) return "aborted";
				if (!task.IsFaulted) return null;
				Exception e = task.Exception.GetBaseException();
				return e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message;
			}
		}

		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { cancel.Cancel(); }
	}
}
