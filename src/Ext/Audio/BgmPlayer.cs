using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;

/// <summary>
/// Background music tracks, each kept open under its id (a built-in bgm file name, or a file URL
/// for downloaded audio). Tracks closed elsewhere (invalid handles) drop out of the list.
/// </summary>
public static class BgmPlayer
{
	static readonly List<KeyValuePair<string, MiniAudioCS>> Tracks = new List<KeyValuePair<string, MiniAudioCS>>();

	/// <summary>Plays id alone: every other track is stopped.</summary>
	public static MiniAudioCS PlaySingle(string id, bool loop, float volume = 1f, bool keepIfPlaying = true, bool builtIn = true)
	{
		Prune();
		for (int i = Tracks.Count - 1; i >= 0; --i) {
			if (Tracks[i].Key != id || !keepIfPlaying) {
				Close(i);
			}
		}
		return Play(id, loop, volume, keepIfPlaying, builtIn);
	}

	/// <summary>
	/// Opens and plays a track. keepIfPlaying returns the track already open under id instead of
	/// restarting it; builtIn resolves id in the built-in bgm folder, otherwise id is the file URL.
	/// </summary>
	public static MiniAudioCS Play(string id, bool loop, float volume, bool keepIfPlaying, bool builtIn = false)
	{
		int index = FindIndex(id);
		if (index >= 0) {
			if (keepIfPlaying) {
				return Tracks[index].Value;
			}
			Close(index);
		}
		MiniAudioCS track;
		try {
			track = MiniAudioCS.OpenOneshot(builtIn ? MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_BGM + id) : id, false);
		} catch (Exception e) {
			Debug.LogWarning("BGM_OPEN_FAILED:" + id + ":" + e.Message);
			return null;
		}
		if (track == null) {
			return null;
		}
		track.Play(volume, 0.5f, 0f, loop);
		Tracks.Add(new KeyValuePair<string, MiniAudioCS>(id, track));
		return track;
	}

	/// <summary>Closes the track open under id; false when there is none.</summary>
	public static bool Stop(string id)
	{
		int index = FindIndex(id);
		if (index < 0) {
			return false;
		}
		Close(index);
		return true;
	}

	public static void StopAll()
	{
		for (int i = Tracks.Count - 1; i >= 0; --i) {
			Close(i);
		}
	}

	public static void PauseAll()
	{
		Prune();
		foreach (var t in Tracks) {
			MiniAudioCS.Pause(t.Value.Handle);
		}
	}

	public static void ResumeAll()
	{
		Prune();
		foreach (var t in Tracks) {
			MiniAudioCS.Resume(t.Value.Handle);
		}
	}

	public static int Count
	{
		get { Prune(); return Tracks.Count; }
	}

	public static MiniAudioCS GetAt(int index)
	{
		return Tracks[index].Value;
	}

	public static int FindIndex(string id)
	{
		Prune();
		return Tracks.FindIndex(t => t.Key == id);
	}

	static void Close(int index)
	{
		MiniAudioCS track = Tracks[index].Value;
		Tracks.RemoveAt(index);
		if (MiniAudioCS.mina_is_valid(track.Handle, track.UniqueKey) == 0) {
			track.Close();
		}
	}

	static void Prune()
	{
		Tracks.RemoveAll(t => MiniAudioCS.mina_is_valid(t.Value.Handle, t.Value.UniqueKey) != 0);
	}
}
