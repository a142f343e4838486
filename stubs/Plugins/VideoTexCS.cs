// Stand-in for the video plugin VideoTexCS (native movie decoding into a texture; no decoder here).
// A video is a blank texture: Create checks that the file exists (error -10106 when it does not),
// reports status 102 (first frame ready) at once, and Update only advances the play position.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class VideoTexCS
{
	public const int ErrorFileNotFound = -10106;
	public const int StatusPrepared = 102;

	public delegate void OnStatusCallback(Video video, int status);
	public delegate void OnErrorCallback(int errorCode);

	static readonly List<Video> videos = new List<Video>();

	public static bool IsOpened { get; private set; }

	public class Video : IDisposable
	{
		public Texture2D Texture { get; internal set; }
		public string Uri { get; internal set; }
		public bool Loop { get; internal set; }
		public bool IsPreparePlay { get; internal set; }
		public bool Play { get; set; }
		public bool Pause { get; set; }
		/// <summary>Seconds played.</summary>
		public double Position { get; internal set; }

		public void Dispose()
		{
			Play = false;
			IsPreparePlay = false;
			videos.Remove(this);
		}
	}

	/// <summary>Starts the decoding system; decoders is how many videos it may decode at once.</summary>
	public static void Open(int decoders)
	{
		IsOpened = true;
	}

	public static void Close()
	{
		IsOpened = false;
	}

	/// <summary>Advances every playing video by deltaTime seconds while the system is open.</summary>
	public static void Update(float deltaTime)
	{
		if (!IsOpened)
		{
			return;
		}
		foreach (Video v in videos)
		{
			if (v.Play && !v.Pause)
			{
				v.Position += deltaTime;
			}
		}
	}

	/// <summary>Null, after onError, when the file is missing. sharedTexture, if given, is reused.</summary>
	public static Video Create(string uri, bool autoStart, bool loop, double startSec, bool mute, OnStatusCallback onStatus, Texture2D sharedTexture, OnErrorCallback onError)
	{
		string path = uri;
		System.Uri u;
		if (System.Uri.TryCreate(uri, UriKind.Absolute, out u) && u.IsFile)
		{
			path = u.LocalPath;
		}
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			if (onError != null)
			{
				onError(ErrorFileNotFound);
			}
			return null;
		}
		Video v = new Video();
		v.Uri = uri;
		v.Loop = loop;
		v.Position = startSec;
		v.Texture = sharedTexture != null ? sharedTexture : new Texture2D(2, 2);
		v.IsPreparePlay = true;
		v.Play = autoStart;
		videos.Add(v);
		if (onStatus != null)
		{
			onStatus(v, StatusPrepared);
		}
		return v;
	}
}
