using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Loader for local files and CDN content. A request tries the local file (when its version file
/// matches), then its locations in order: built-in copies, "auto" locations (the installed file,
/// else the network with the data saved there) and network URLs. Local copies are versioned: a
/// text file at MakeVersionPath(file) holds the version they were saved with. Requests run on the
/// CoroutineTaskManager, at most MaxRunning network transfers at a time; results complete and
/// callbacks run on a later frame, never inside the LoadFrom call.
/// </summary>
public static partial class WWWFile
{
	public enum TYPE { UTF8, BYTES, TEXTURE, Texture = TEXTURE, Static }

	/// <summary>
	/// Queue placement: Asap goes before every waiting request, the others after them. REMOVE also
	/// closes the result by itself once it is done (after its callback).
	/// </summary>
	public enum ORDER { OrderIn, REMOVE, LAST, DEFAULT, Asap }

	/// <summary>Option bits of the LoadFrom calls.</summary>
	public static class LOAD_OPTION
	{
		/// <summary>Keep the loaded data in the RAM cache under the result's key.</summary>
		public const uint SAVE_MEMORY = 0x01;
		/// <summary>Drop the bytes from the result once saved (download only).</summary>
		public const uint DROP_DATA = 0x02;
		/// <summary>Save data that came from a network location to the request's file and version.</summary>
		public const uint SAVE_FILE = 0x10;
		/// <summary>Save through a temporary file, so an interrupted write never leaves half a file.</summary>
		public const uint SAFE_WRITE = 0x20;
	}

	public delegate void OnResultCallback(Result ret);

	const int MaxRunning = 4;

	/// <summary>The state and data of a request, shared by every Result on it.</summary>
	public sealed class Content
	{
		internal TYPE type;
		internal byte[] bytes;
		internal Texture2D texture;
		internal WWW www;
		string utf8, ascii;

		public bool IsDone { get; internal set; }
		public bool IsSucceed { get; internal set; }
		// Below 1 until done: a gauge at 1 closes (and cancels) before the file is written.
		public float Progress { get { return IsDone ? 1f : www != null ? Math.Min(www.progress, 0.99f) : 0f; } }
		public byte[] Bytes { get { return bytes; } }
		public string Utf8 { get { return bytes == null ? null : utf8 ?? (utf8 = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF')); } }
		public string Ascii { get { return bytes == null ? null : ascii ?? (ascii = Encoding.ASCII.GetString(bytes)); } }
		/// <summary>The data as a texture (decoded on first use for non-texture requests).</summary>
		public Texture2D Texture { get { if (texture == null && bytes != null) { texture = Decode(bytes); } return texture; } }
		public string FilePath { get; internal set; }
		public string Url { get; internal set; }
		public Exception Except { get; internal set; }
		public string Error { get; internal set; }
	}

	/// <summary>A handle on a request; Close releases it (a pending request nobody holds is cancelled).</summary>
	public sealed class Result
	{
		internal Request req;
		internal OnResultCallback callback;
		internal bool autoClose;
		internal bool closed;

		public string Key { get { return req.Key; } }
		public Content Value { get { return req.Value; } }

		public void Close()
		{
			if (!closed) {
				closed = true;
				if (--req.Refs == 0 && !req.InRam && !req.Value.IsDone) {
					Abort(req, "canceled");
				}
			}
		}
	}

	internal sealed class Request
	{
		public string Key, FilePath, Version, SavePath, SaveVersion;
		public uint Option;
		public Location[] Locations;
		public int NextLocation;
		public Location Current;
		public int Refs;
		public bool InRam;
		public readonly Content Value = new Content();
		public readonly List<Result> Results = new List<Result>();
	}

	static readonly LinkedList<Request> Pending = new LinkedList<Request>();
	static readonly List<Request> Running = new List<Request>();
	static readonly List<Result> Notify = new List<Result>();
	static readonly Dictionary<string, Request> Ram = new Dictionary<string, Request>();
	static bool Pumping;

	public static Result LoadFrom_File(TYPE type, string filePath, OnResultCallback callback = null)
	{
		return Load(type, filePath, filePath, null, null, 0, ORDER.DEFAULT, callback, false, true);
	}

	public static Result LoadFrom_Location(TYPE type, Location location, uint option, ORDER order, OnResultCallback callback)
	{
		return LoadFrom_Location(type, location == null ? null : new Location[] { location }, option, order, callback);
	}

	public static Result LoadFrom_Location(TYPE type, Location[] locations, uint option, ORDER order, OnResultCallback callback)
	{
		string key = locations != null && locations.Length > 0 && locations[0] != null ? locations[0].Url : null;
		return Load(type, key, null, null, locations, option, order, callback, false, false);
	}

	public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location location, uint option, ORDER order = ORDER.DEFAULT, OnResultCallback callback = null)
	{
		return LoadFrom_File_or_Location(type, filePath, version, location == null ? null : new Location[] { location }, option, order, callback);
	}

	public static Result LoadFrom_File_or_Location(TYPE type, string filePath, string version, Location[] locations, uint option, ORDER order = ORDER.DEFAULT, OnResultCallback callback = null)
	{
		return Load(type, filePath, filePath, version, locations, option, order, callback, false, false);
	}

	/// <summary>Like LoadFrom_File_or_Location, but shares (and keeps) the data in the RAM cache.</summary>
	public static Result LoadFrom_Ram_or_File_or_Location(TYPE type, string url, string filePath, string version, Location[] locations, uint option, ORDER order, OnResultCallback callback)
	{
		return Load(type, filePath ?? url, filePath, version, locations, option | LOAD_OPTION.SAVE_MEMORY, order, callback, true, false);
	}

	static Result Load(TYPE type, string key, string filePath, string version, Location[] locations, uint option, ORDER order, OnResultCallback callback, bool fromRam, bool fileOnly)
	{
		Request req = null;
		if (fromRam && key != null && Ram.TryGetValue(key, out req) && (req.Version != version || (req.Value.IsDone && !req.Value.IsSucceed))) {
			req = null;
		}
		if (req == null) {
			req = new Request { Key = key, FilePath = filePath, Version = version, Option = option, Locations = fileOnly ? new Location[0] : locations };
			req.Value.type = type;
			req.Value.FilePath = filePath;
			if ((option & LOAD_OPTION.SAVE_FILE) != 0 && filePath != null) {
				req.SavePath = filePath;
				req.SaveVersion = version;
			}
			if ((option & LOAD_OPTION.SAVE_MEMORY) != 0 && key != null) {
				req.InRam = true;
				Ram[key] = req;
			}
			if (order == ORDER.Asap) {
				Pending.AddFirst(req);
			} else {
				Pending.AddLast(req);
			}
		}
		Result ret = new Result { req = req, callback = callback, autoClose = order == ORDER.REMOVE };
		req.Refs++;
		if (req.Value.IsDone) {
			Notify.Add(ret);
		} else {
			req.Results.Add(ret);
		}
		if (!Pumping) {
			Pumping = true;
			CoroutineTaskManager.AddTask(Pump());
		}
		return ret;
	}

	/// <summary>Runs the queue; if the pump is stopped from outside (Host.Reset), its requests stop too.</summary>
	static IEnumerator Pump()
	{
		try {
			for (;;) {
				yield return null;
				Result[] notify = Notify.ToArray();
				Notify.Clear();
				foreach (Result r in notify) {
					Deliver(r);
				}
				while (Pending.Count > 0 && Running.Count < MaxRunning) {
					Request req = Pending.First.Value;
					Pending.RemoveFirst();
					Running.Add(req);
					Begin(req);
				}
				foreach (Request req in Running.ToArray()) {
					Poll(req);
				}
				if (Pending.Count == 0 && Running.Count == 0 && Notify.Count == 0) {
					yield break;
				}
			}
		} finally {
			Pumping = false;
			Notify.Clear();
			StopTasks();
		}
	}

	/// <summary>Uses the installed file when its version matches, else goes to the locations.</summary>
	static void Begin(Request req)
	{
		if (req.FilePath != null && FileExists(req.FilePath, req.Version)) {
			ReadFile(req, req.FilePath, false);
		} else {
			NextLocation(req);
		}
	}

	static void NextLocation(Request req)
	{
		while (req.Locations != null && req.NextLocation < req.Locations.Length) {
			Location loc = req.Current = req.Locations[req.NextLocation++];
			if (loc == null) {
				continue;
			}
			req.Value.Url = loc.Url;
			switch (loc.Kind) {
			case Location.KIND.BuiltIn:
				string path = ToLocalPath(loc.Url);
				if (path != null && File.Exists(path)) {
					ReadFile(req, path, false);
					return;
				}
				req.Value.Error = "Couldn't open file " + loc.Url;
				break;
			case Location.KIND.Auto:
				if (loc.FilePath != null && FileExists(loc.FilePath, loc.Version)) {
					ReadFile(req, loc.FilePath, false);
					return;
				}
				if (loc.Url != null) {
					StartNet(req, loc.Url);
					return;
				}
				break;
			default:
				if (loc.Url != null) {
					StartNet(req, loc.Url);
					return;
				}
				break;
			}
		}
		if (req.Value.Error == null && req.Value.Except == null) {
			req.Value.Error = req.FilePath != null ? "not installed and no location: " + req.FilePath : "no location";
		}
		Complete(req, false);
	}

	static void StartNet(Request req, string url)
	{
		string local = ToLocalPath(url);
		if (local != null) {
			ReadFile(req, local, false);
			return;
		}
		try {
			req.Value.www = new WWW(url);
		} catch (Exception e) {
			req.Value.Except = e;
			NextLocation(req);
		}
	}

	static void Poll(Request req)
	{
		WWW www = req.Value.www;
		if (req.Value.IsDone || www == null || !www.isDone) {
			return;
		}
		req.Value.www = null;
		try {
			Location.ValidChecker checker = req.Current.Checker ?? Location.NetDefaultValidChecker;
			if (!string.IsNullOrEmpty(www.error)) {
				req.Value.Error = www.error;
				req.Value.Except = new System.Net.WebException(www.url + ": " + www.error);
			} else if (checker != null && !checker(www)) {
				req.Value.Error = "invalid response";
			} else {
				Succeed(req, www.bytes, true);
				return;
			}
		} catch (Exception e) {
			req.Value.Except = e;
		} finally {
			www.Dispose();
		}
		NextLocation(req);
	}

	static void ReadFile(Request req, string path, bool fromNet)
	{
		try {
			req.Value.Url = MakeFileUrl.Rebuild(path);
			Succeed(req, File.ReadAllBytes(path), fromNet);
		} catch (Exception e) {
			req.Value.Except = e;
			NextLocation(req);
		}
	}

	/// <summary>Saves network data where asked, decodes textures, then completes.</summary>
	static void Succeed(Request req, byte[] bytes, bool fromNet)
	{
		Content v = req.Value;
		try {
			if (fromNet) {
				Location loc = req.Current;
				if (loc != null && loc.Kind == Location.KIND.Auto && loc.FilePath != null) {
					Save(loc.FilePath, loc.Version, bytes, req.Option);
				}
				if (req.SavePath != null && (loc == null || loc.FilePath != req.SavePath)) {
					Save(req.SavePath, req.SaveVersion, bytes, req.Option);
				}
			}
			v.bytes = bytes;
			if (v.type == TYPE.TEXTURE) {
				v.texture = Decode(bytes);
				if (v.texture == null) {
					v.Error = "not an image";
					Complete(req, false);
					return;
				}
			}
			if ((req.Option & LOAD_OPTION.DROP_DATA) != 0) {
				v.bytes = null;
			}
		} catch (Exception e) {
			v.Except = e;
			Complete(req, false);
			return;
		}
		Complete(req, true);
	}

	static void Save(string path, string version, byte[] bytes, uint option)
	{
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) {
			Directory.CreateDirectory(dir);
		}
		if ((option & LOAD_OPTION.SAFE_WRITE) != 0) {
			File.WriteAllBytes(path + ".tmp", bytes);
			File.Move(path + ".tmp", path, true);
		} else {
			File.WriteAllBytes(path, bytes);
		}
		File.WriteAllText(MakeVersionPath(path), version ?? string.Empty);
		DownloadPath.MarkInstalled(path, version);
	}

	static void Complete(Request req, bool succeed)
	{
		if (succeed) {
			req.Value.Error = null;
			req.Value.Except = null;
		}
		req.Value.IsSucceed = succeed;
		req.Value.IsDone = true;
		Running.Remove(req);
		if (!succeed && req.InRam && req.Key != null && Ram.TryGetValue(req.Key, out Request cur) && cur == req) {
			Ram.Remove(req.Key);
			req.InRam = false;
		}
		Result[] results = req.Results.ToArray();
		req.Results.Clear();
		foreach (Result r in results) {
			Deliver(r);
		}
	}

	static void Deliver(Result r)
	{
		if (r.closed) {
			return;
		}
		if (r.callback != null) {
			try {
				r.callback(r);
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}
		if (r.autoClose) {
			r.Close();
		}
	}

	/// <summary>Ends a request unfinished: done, not succeeded, no callbacks.</summary>
	static void Abort(Request req, string error)
	{
		Pending.Remove(req);
		Running.Remove(req);
		if (req.Value.www != null) {
			req.Value.www.Dispose();
			req.Value.www = null;
		}
		if (req.InRam && req.Key != null && Ram.TryGetValue(req.Key, out Request cur) && cur == req) {
			Ram.Remove(req.Key);
			req.InRam = false;
		}
		req.Results.Clear();
		req.Value.Error = error;
		req.Value.IsDone = true;
	}

	/// <summary>Cancels what the result is waiting for, unless others still hold the request.</summary>
	internal static void Cancel(Result r)
	{
		if (!r.Value.IsDone) {
			r.Close();
		}
	}

	/// <summary>Cancels every pending and running request.</summary>
	public static void StopTasks()
	{
		foreach (Request req in new List<Request>(Pending)) {
			Abort(req, "stopped");
		}
		foreach (Request req in Running.ToArray()) {
			Abort(req, "stopped");
		}
	}

	/// <summary>Drops RAM-cached data that no open result uses.</summary>
	public static void RemoveUnusedRamCacheAll()
	{
		List<string> unused = new List<string>();
		foreach (var kv in Ram) {
			if (kv.Value.Refs <= 0 && kv.Value.Value.IsDone) {
				unused.Add(kv.Key);
			}
		}
		foreach (string key in unused) {
			Ram[key].InRam = false;
			Ram.Remove(key);
		}
	}

	public static string MakeVersionPath(string filePath)
	{
		return filePath + ".ver";
	}

	/// <summary>The version text saved at versionPath, or null when there is none.</summary>
	public static string ReadVersion(string versionPath)
	{
		try {
			return File.Exists(versionPath) ? File.ReadAllText(versionPath) : null;
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>
	/// True when the file exists and its version file holds version (any version when version is
	/// null). versionPath defaults to MakeVersionPath(filePath).
	/// </summary>
	public static bool FileExists(string filePath, string version, string versionPath = null)
	{
		if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) {
			return false;
		}
		return version == null || ReadVersion(versionPath ?? MakeVersionPath(filePath)) == version;
	}

	public static bool DownloadPathExists(DownloadPath path)
	{
		return path != null && path.IsInstalled();
	}

	/// <summary>The local path of a file:// URL; null for other URLs.</summary>
	static string ToLocalPath(string url)
	{
		if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
			return null;
		}
		return Uri.UnescapeDataString(url.Substring(7));
	}

	static Texture2D Decode(byte[] bytes)
	{
		Texture2D tex = new Texture2D(2, 2);
		return tex.LoadImage(bytes) ? tex : null;
	}
}
