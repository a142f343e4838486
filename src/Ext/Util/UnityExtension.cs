using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>Engine helpers and extension methods on engine types.</summary>
public static class UnityExtension
{
	/// <summary>
	/// Runs Awake on an inactive object's components by switching it on and off again; an active
	/// object is left alone.
	/// </summary>
	public static void ForceAwake(this GameObject go)
	{
		if (go != null && !go.activeSelf) {
			go.SetActive(true);
			go.SetActive(false);
		}
	}

	public static void Destroy(this UnityEngine.Object obj)
	{
		if (obj != null) {
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>Loads a scene, replacing the current one or (additive) adding to it.</summary>
	public static void LoadScene(string name, bool additive)
	{
		if (additive) {
			Application.LoadLevelAdditive(name);
		} else {
			Application.LoadLevel(name);
		}
	}

	public static void LoadScene(int index, bool additive)
	{
		if (additive) {
			Application.LoadLevelAdditive(index);
		} else {
			Application.LoadLevel(index);
		}
	}

	public static AsyncOperation LoadSceneAsync(string name, bool additive)
	{
		return additive ? Application.LoadLevelAdditiveAsync(name) : Application.LoadLevelAsync(name);
	}

	public static void UnloadUnusedAndGC()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>Plays the default clip; rewind restarts it from the beginning.</summary>
	public static void ForcePlay(this Animation anim, bool rewind)
	{
		if (rewind) {
			anim.Stop();
			anim.Rewind();
		}
		anim.Play();
	}

	/// <summary>Restarts the animation at the given time (seconds).</summary>
	public static void ForcePlay(this Animation anim, float time)
	{
		anim.Stop();
		anim.Play();
		foreach (AnimationState state in anim) {
			state.time = time;
		}
		anim.Sample();
	}

	/// <summary>Stops the animation; rewind also puts it back to its first frame.</summary>
	public static void ForceStop(this Animation anim, bool rewind)
	{
		if (rewind) {
			anim.Rewind();
			anim.Sample();
		}
		anim.Stop();
	}

	sealed class HiddenScale
	{
		public Vector3 Scale;
	}

	static readonly ConditionalWeakTable<Transform, HiddenScale> Hidden = new ConditionalWeakTable<Transform, HiddenScale>();

	/// <summary>Hides a transform (and its children) without deactivating it: scale zero.</summary>
	public static void HideTransform(this Transform t)
	{
		HiddenScale h;
		if (!Hidden.TryGetValue(t, out h)) {
			Hidden.Add(t, new HiddenScale { Scale = t.localScale });
			t.localScale = Vector3.zero;
		}
	}

	/// <summary>Restores the scale saved by HideTransform.</summary>
	public static void ShowTransform(this Transform t)
	{
		HiddenScale h;
		if (Hidden.TryGetValue(t, out h)) {
			Hidden.Remove(t);
			t.localScale = h.Scale;
		}
	}

	public static bool IsHideTransform(this Transform t)
	{
		HiddenScale h;
		return Hidden.TryGetValue(t, out h);
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionXY(this Transform t, float x, float y)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		p.y = y;
		t.localPosition = p;
	}

	/// <summary>0xRRGGBBAA.</summary>
	public static Color32 ToColor32(this uint rgba)
	{
		return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
	}

	/// <summary>
	/// Hex "RRGGBB" or "RRGGBBAA", with or without a leading '#'; six digits are opaque. No text
	/// (no colour given) is opaque white.
	/// </summary>
	public static Color32 ToColor32(this string hex)
	{
		if (string.IsNullOrEmpty(hex)) {
			return new Color32(255, 255, 255, 255);
		}
		string s = hex.TrimStart('#');
		uint v = Convert.ToUInt32(s, 16);
		return s.Length <= 6 ? (v << 8 | 0xFFu).ToColor32() : v.ToColor32();
	}
}
