using System;
using UnityEngine;

/// <summary>
/// Holds one GameObject and the usual UI components on it, looked up on first use and kept until
/// the object changes (Rebuild, or a new gameObject). Converts to false when the object is gone.
/// </summary>
[Serializable]
public class UICache
{
	public GameObject gameObject;

	[NonSerialized] GameObject Cached;
	[NonSerialized] int Looked;
	[NonSerialized] bool IsNoAnimState;
	[NonSerialized] UISprite sprite_;
	[NonSerialized] UILabel label_;
	[NonSerialized] UITexture texture_;
	[NonSerialized] UIWidget widget_;
	[NonSerialized] Animation animation_;
	[NonSerialized] AnimationState defaultAnimState_;

	public UICache()
	{
	}

	public UICache(GameObject go)
	{
		Rebuild(go);
	}

	public static bool IsValid(UICache c)
	{
		return null != c && c.gameObject;
	}

	public static implicit operator bool(UICache c)
	{
		return IsValid(c);
	}

	public Transform transform { get { return gameObject ? gameObject.transform : null; } }
	public UISprite sprite { get { return Get(ref sprite_, 1); } }
	public UILabel label { get { return Get(ref label_, 2); } }
	public UITexture texture { get { return Get(ref texture_, 4); } }
	public UIWidget widget { get { return Get(ref widget_, 8); } }
	public Animation animation { get { return Get(ref animation_, 16); } }

	/// <summary>The state of the animation's current clip; null without one or after Rebuild(go, false).</summary>
	public AnimationState defaultAnimState
	{
		get
		{
			Animation anim = animation;
			if (0 == (Looked & 32))
			{
				Looked |= 32;
				defaultAnimState_ = (!IsNoAnimState && anim && anim.clip) ? anim[anim.clip.name] : null;
			}
			return defaultAnimState_;
		}
	}

	/// <summary>Caches the components of go again; withAnimState false leaves defaultAnimState null.</summary>
	public void Rebuild(GameObject go, bool withAnimState = true)
	{
		gameObject = go;
		Cached = go;
		Looked = 0;
		IsNoAnimState = !withAnimState;
	}

	/// <summary>Makes clip the default clip of the animation (added to it when missing).</summary>
	public void ChangeAnimByClip(AnimationClip clip)
	{
		Animation anim = animation;
		if (!anim || !clip) return;
		if (null == anim[clip.name]) anim.AddClip(clip, clip.name);
		anim.clip = clip;
		Looked &= ~32;
	}

	/// <summary>
	/// play: shows the object and plays its animation (from the start when rewind);
	/// otherwise stops the animation and hides the object.
	/// </summary>
	public void AnimationPlayAndShow(bool play, bool rewind = false)
	{
		if (!gameObject) return;
		gameObject.SetActive(play);
		Animation anim = animation;
		if (!anim) return;
		// a legacy Stop also rewinds to the first frame
		if (!play || rewind) anim.Stop();
		if (play) anim.Play();
	}

	T Get<T>(ref T slot, int bit) where T : Component
	{
		if (!ReferenceEquals(Cached, gameObject))
		{
			Cached = gameObject;
			Looked = 0;
		}
		if (0 == (Looked & bit))
		{
			Looked |= bit;
			slot = gameObject ? gameObject.GetComponent<T>() : null;
		}
		return slot;
	}
}
