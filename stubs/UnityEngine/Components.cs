// Stand-in for the Unity engine's built-in components (the engine is not on this machine): legacy
// Animation with its clips and states (timing only, no curves are bound), colliders, CanvasRenderer.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	// A clip's length in seconds (blank clips have 0).
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
		[SerializeField] WrapMode m_WrapMode;
		List<AnimationState> m_States;

		public AnimationClip clip
		{
			get { return m_Animation; }
			set
			{
				m_Animation = value;
				if (m_States != null && value != null && this[value.name] == null) m_States.Add(new AnimationState(this, value, value.name));
			}
		}
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		List<AnimationState> States()
		{
			if (m_States != null) return m_States;
			m_States = new List<AnimationState>();
			foreach (AnimationClip c in m_Animations)
				if (c != null) m_States.Add(new AnimationState(this, c, c.name));
			if (m_Animation != null && this[m_Animation.name] == null)
				m_States.Add(new AnimationState(this, m_Animation, m_Animation.name));
			return m_States;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States())
					if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States().RemoveAll(s => s.name == newName);
			m_Animations.Add(clip);
			m_States.Add(new AnimationState(this, clip, newName));
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
					if (s.playing) return true;
				return false;
			}
		}

		public bool Play() { return m_Animation != null && Play(m_Animation.name); }

		// Other states stop; a state that is already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in States())
				if (s != state) s.Stop();
			if (!state.playing) state.Begin();
			return true;
		}

		public void Stop() { foreach (AnimationState s in States()) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in States()) s.time = 0f; }

		// No curves are bound in the stand-in, so there is no pose to apply; the state times are current.
		public void Sample() { }

		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
	}

	// A playing state's time follows the engine's Time.time; a Once clip stops and rewinds at its end.
	public sealed class AnimationState
	{
		readonly Animation owner;
		bool m_Enabled;
		float m_Time, m_Mark;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { this.owner = owner; this.clip = clip; this.name = name; }

		internal AnimationClip clip { get; }
		internal string name { get; }
		float length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get { Settle(); return Raw(); }
			set { m_Time = value; m_Mark = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		float Raw() { return m_Enabled ? m_Time + (Time.time - m_Mark) : m_Time; }

		void Settle()
		{
			WrapMode w = owner.wrapMode;
			if (m_Enabled && (w == WrapMode.Default || w == WrapMode.Once) && Raw() >= length) Stop();
		}

		internal bool playing { get { Settle(); return m_Enabled; } }
		internal void Begin() { m_Mark = Time.time; m_Enabled = true; }
		internal void Stop() { m_Enabled = false; m_Time = 0f; }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
	}

	// Keeps the alpha of a uGUI graphic; a cross-fade runs on the engine's time.
	public sealed class CanvasRenderer : Component
	{
		[SerializeField] float m_Alpha = 1f;
		float from, to, start, duration;
		bool fading, unscaled;

		public void SetAlpha(float alpha) { fading = false; m_Alpha = alpha; }

		public float GetAlpha()
		{
			if (!fading) return m_Alpha;
			float t = duration > 0f ? ((unscaled ? Time.unscaledTime : Time.time) - start) / duration : 1f;
			if (t < 1f) return Mathf.Lerp(from, to, t);
			fading = false;
			return m_Alpha = to;
		}

		internal void Fade(float alpha, float seconds, bool ignoreTimeScale)
		{
			from = GetAlpha();
			to = alpha;
			duration = seconds;
			unscaled = ignoreTimeScale;
			start = ignoreTimeScale ? Time.unscaledTime : Time.time;
			fading = true;
		}
	}
}
