// Stand-in for the Unity engine's Object, Component, Behaviour and MonoBehaviour (the engine is not on
// this machine): null semantics of destroyed objects, deferred Destroy, lifecycle, messages.
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		/// <summary>
		/// This stub marks the root of the hierarchy, so a call on a child keeps its whole root
		/// across loads; Unity applies DontDestroyOnLoad only to root objects or their components
		/// and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.transform; } }
		public override string name { get { return m_GameObject?.name; } set { m_GameObject.name = value; } }
		// Legacy shortcut of Unity 4.
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || destroyed) return;
				if (!value) Engine.Disable(mb);
				else if (gameObject.activeCached) Engine.Enable(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		public bool useGUILayout { get; set; } = true;
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class YieldInstruction { }

	// A coroutine handle; the framework's CoroutineTaskManager runs the coroutines and hands these out.
	public sealed class Coroutine : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
		// Not in the engine: read by the framework's CoroutineTaskManager.
		public float seconds { get; }
	}

	// Scene loads of the stand-in finish at once, so an operation is done when it is returned.
	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation() { }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
