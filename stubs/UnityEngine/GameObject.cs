// Stand-in for the Unity engine's GameObject (the engine is not on this machine): components, activity,
// messages by method name, global Find; blank components on placeholder objects (see Engine.cs).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform m_Transform;
		internal bool m_ActiveSelf, activeCached, dontDestroy;
		// placeholder: stands for scene or prefab content that does not exist (blank art), see Engine.
		// asset: a loaded prefab, outside the scene (no lifecycle, not found by Find).
		internal bool placeholder, asset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, false) { }
		internal GameObject(string name, bool active, bool asset)
		{
			this.name = name;
			this.asset = asset;
			m_Transform = new Transform { m_GameObject = this };
			components.Add(m_Transform);
			Engine.objects.Add(this);
			m_ActiveSelf = active;
			Engine.RefreshActive(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return activeCached; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || destroyed) return;
			m_ActiveSelf = value;
			Engine.RefreshActive(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return placeholder && Engine.AddBlank(this, typeof(T)) is T blank ? blank : default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(m_Transform, includeInactive, list);
			if (list.Count == 0 && placeholder && Engine.AddBlank(this, typeof(T)) is T blank) list.Add(blank);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeCached) return;
			foreach (Component c in t.gameObject.components)
				if (c is T x) list.Add(x);
			foreach (Transform child in t.children)
				Collect(child, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.Add(this, typeof(T), null); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// As in the engine, messages are not delivered to inactive objects; disabled components get them.
		bool Deliver(string methodName, object value)
		{
			if (destroyed || !activeCached) return false;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					received |= Engine.Message(mb, methodName, value);
			return received;
		}

		// Global lookup by name among active scene objects; a path with '/' starts at a root object.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeCached || go.name != first) continue;
				if (slash < 0)
				{
					if (name[0] != '/' || go.transform.parent == null) return go;
					continue;
				}
				if (go.transform.parent != null) continue;
				Transform t = go.transform.FindPath(path.Substring(slash + 1), false);
				if (t != null && t.gameObject.activeCached) return t.gameObject;
			}
			return null;
		}
	}
}
