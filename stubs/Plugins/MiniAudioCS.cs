// Stand-in for the audio plugin MiniAudioCS (a native sound player; no sound device here).
// It opens a file and reports its length, plays nothing; a playing sound's position follows the
// engine's Time.time. The length comes from a RIFF/WAVE header, or, for any other file, from its
// text read as a number of seconds (e.g. "93.5"). A uri is a file:// address or a plain path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class MiniAudioCS
{
	static readonly object sync = new object();
	static readonly Dictionary<int, MiniAudioCS> opened = new Dictionary<int, MiniAudioCS>();
	static int lastHandle;
	static int lastKey;

	public int Handle { get; private set; }
	public int UniqueKey { get; private set; }
	public string Uri { get; private set; }
	/// <summary>Seconds.</summary>
	public float Length { get; private set; }
	float volume;
	public bool IsLoop { get; private set; }

	bool playing;
	bool paused;
	float startTime;
	float pausedAt;

	MiniAudioCS() { }

	/// <summary>Opens the whole file; isStreaming changes nothing here, as nothing is decoded.</summary>
	public static MiniAudioCS OpenOneshot(string uri, bool isStreaming)
	{
		MiniAudioCS a = new MiniAudioCS();
		a.Uri = uri;
		a.Length = ReadLength(ToPath(uri));
		a.volume = 1f;
		lock (sync)
		{
			a.Handle = ++lastHandle;
			a.UniqueKey = ++lastKey;
			opened.Add(a.Handle, a);
		}
		return a;
	}

	static string ToPath(string uri)
	{
		System.Uri u;
		if (System.Uri.TryCreate(uri, UriKind.Absolute, out u))
		{
			if (u.IsFile)
			{
				return u.LocalPath;
			}
			throw new NotSupportedException("MiniAudioCS opens files only: " + uri);
		}
		return uri;
	}

	static float ReadLength(string path)
	{
		byte[] b = File.ReadAllBytes(path);
		if (b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
		{
			int byteRate = 0;
			for (int p = 12; p + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4);
				if (id == "fmt " && p + 16 <= b.Length)
				{
					byteRate = BitConverter.ToInt32(b, p + 16);
				}
				else if (id == "data" && byteRate > 0)
				{
					return size / (float)byteRate;
				}
				p += 8 + size + (size & 1);
			}
			throw new InvalidDataException("MiniAudioCS: WAVE file without fmt/data: " + path);
		}
		float sec;
		if (float.TryParse(Encoding.UTF8.GetString(b).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out sec) && sec >= 0)
		{
			return sec;
		}
		throw new InvalidDataException("MiniAudioCS: neither a WAVE file nor a length in seconds: " + path);
	}

	/// <summary>Starts from startSec seconds; the pan (0 left, 0.5 centre, 1 right) changes nothing, as nothing sounds.</summary>
	public void Play(float volume, float pan, float startSec, bool loop)
	{
		this.volume = volume;
		IsLoop = loop;
		playing = true;
		paused = false;
		startTime = Time.time - startSec;
	}

	public void Stop()
	{
		playing = false;
		paused = false;
	}

	public void Close()
	{
		Stop();
		lock (sync)
		{
			opened.Remove(Handle);
		}
	}

	float Elapsed
	{
		get { return (paused ? pausedAt : Time.time) - startTime; }
	}

	/// <summary>True from Play until Stop, Close or the end of a sound that does not loop.</summary>
	public bool IsPlaying
	{
		get { return playing && (IsLoop || Elapsed < Length); }
	}

	/// <summary>Seconds from the start of the sound; 0 when stopped.</summary>
	public float Position
	{
		get
		{
			if (!playing)
			{
				return 0f;
			}
			float t = Math.Max(0f, Elapsed);
			if (IsLoop)
			{
				return Length > 0f ? t % Length : 0f;
			}
			return Math.Min(t, Length);
		}
	}

	static MiniAudioCS Find(int handle)
	{
		MiniAudioCS a;
		lock (sync)
		{
			return opened.TryGetValue(handle, out a) ? a : null;
		}
	}

	/// <summary>0 while the handle is open and still carries that key, -1 otherwise.</summary>
	public static int mina_is_valid(int handle, int uniqueKey)
	{
		MiniAudioCS a = Find(handle);
		return (a != null && a.UniqueKey == uniqueKey) ? 0 : -1;
	}

	public static void Pause(int handle)
	{
		MiniAudioCS a = Find(handle);
		if (a != null && a.playing && !a.paused)
		{
			a.pausedAt = Time.time;
			a.paused = true;
		}
	}

	public static void Resume(int handle)
	{
		MiniAudioCS a = Find(handle);
		if (a != null && a.paused)
		{
			a.startTime += Time.time - a.pausedAt;
			a.paused = false;
		}
	}

	/// <summary>The volume of an open sound; 0 for a handle that is not open.</summary>
	public static float GetVolume(int handle)
	{
		MiniAudioCS a = Find(handle);
		return a != null ? a.volume : 0f;
	}

	public static void SetVolume(int handle, float volume)
	{
		MiniAudioCS a = Find(handle);
		if (a != null)
		{
			a.volume = volume;
		}
	}

	/// <summary>Resets the player: every sound stops; the handles stay open.</summary>
	public static void Reset()
	{
		List<MiniAudioCS> all;
		lock (sync)
		{
			all = new List<MiniAudioCS>(opened.Values);
		}
		foreach (MiniAudioCS a in all)
		{
			a.Stop();
		}
	}
}
