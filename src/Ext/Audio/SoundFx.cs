using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;

/// <summary>
/// Short sound effects from the built-in soundfx folder, by file name. Play keeps one open handle
/// per effect and replays it; Optimize opens a separate handle that the caller plays and closes.
/// A missing or broken effect is logged once, not thrown, and then skipped.
/// </summary>
public static class SoundFx
{
	static readonly Dictionary<string, MiniAudioCS> Cache = new Dictionary<string, MiniAudioCS>();
	static readonly HashSet<string> Failed = new HashSet<string>();

	public static void Play(string id)
	{
		Play(id, 1f);
	}

	public static void Play(string id, float volume)
	{
		if (string.IsNullOrEmpty(id) || Failed.Contains(id)) {
			return;
		}
		MiniAudioCS snd;
		if (!Cache.TryGetValue(id, out snd) || snd == null || MiniAudioCS.mina_is_valid(snd.Handle, snd.UniqueKey) != 0) {
			snd = Optimize(id);
			if (snd == null) {
				Cache.Remove(id);
				Failed.Add(id);
				return;
			}
			Cache[id] = snd;
		}
		snd.Play(volume, 0.5f, 0f, false);
	}

	/// <summary>Opens the effect for repeated low-latency playing; null when it cannot be opened.</summary>
	public static MiniAudioCS Optimize(string id)
	{
		try {
			return MiniAudioCS.OpenOneshot(MakeFileUrl.Rebuild(AssetControl.PATH_BUILTIN_SOUNDFX + id), false);
		} catch (Exception e) {
			Debug.LogWarning("SOUNDFX_OPEN_FAILED:" + id + ":" + e.Message);
			return null;
		}
	}
}
