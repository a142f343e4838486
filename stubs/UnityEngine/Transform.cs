// Stand-in for the Unity engine's Transform (the engine is not on this machine): the parent/child
// hierarchy, local position/rotation/scale and Find by '/' path. Missing paths under a placeholder are made.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Reparenting keeps the local values (the stand-in does not track world space).
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (value == m_Parent) return;
				for (Transform p = value; p != null; p = p.m_Parent)
					if (p == this) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
				if (m_Parent != null) m_Parent.children.Remove(this);
				m_Parent = value;
				if (value != null) value.children.Add(this);
				Engine.RefreshActive(gameObject);
			}
		}

		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name) { return FindPath(name, gameObject.placeholder); }
		// Unity 4 name of Find.
		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindPath(string path, bool create)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = t.Child(part);
				if (next == null)
				{
					if (!create || !t.gameObject.placeholder) return null;
					next = Engine.NewChild(t, part).transform;
				}
				t = next;
			}
			return t;
		}

		internal Transform Child(string name)
		{
			foreach (Transform c in children)
				if (c.name == name && !c.destroyed) return c;
			return null;
		}

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
	}
}
