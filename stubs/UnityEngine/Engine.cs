// Stand-in engine core (the Unity engine is not on this machine; Unity's native side does this): the
// scene object list, MonoBehaviour lifecycle and messages found by name through reflection, deferred
// Destroy, Instantiate, and the blank components of placeholder objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pending = new List<Object>();
		static readonly HashSet<Object> pendingSet = new HashSet<Object>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- methods by name (private ones too, most derived first)

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
		}

		internal static bool Message(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					Invoke(mb, m, new[] { value });
					return true;
				}
			}
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return true; }
			return false;
		}

		// ---- activity and components

		internal static void RefreshActive(GameObject go)
		{
			Transform p = go.transform.m_Parent;
			bool now = !go.asset && !go.destroyed && go.m_ActiveSelf && (p == null || p.gameObject.activeCached);
			if (now == go.activeCached) return;
			go.activeCached = now;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (now)
				{
					if (!go.activeCached) break;
					if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
					if (mb.enabled && go.activeCached && !mb.destroyed) Enable(mb);
				}
				else
				{
					Disable(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				RefreshActive(child.gameObject);
		}

		internal static Component Add(GameObject go, Type type, Action<Component> init)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
				throw new ArgumentException("AddComponent: cannot add " + type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.components.Add(c);
			init?.Invoke(c);
			if (c is MonoBehaviour mb && go.activeCached)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.enabled && go.activeCached && !mb.destroyed) Enable(mb);
			}
			return c;
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.onEnabled) return;
			mb.onEnabled = true;
			Call(mb, "OnEnable");
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Call(mb, "OnDisable");
		}

		internal static GameObject NewChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, false, parent.gameObject.asset) { placeholder = parent.gameObject.placeholder };
			go.transform.parent = parent;
			go.m_ActiveSelf = true;
			RefreshActive(go);
			return go;
		}

		// ---- placeholders: a missing component is added blank, as the absent prefab would carry it, with
		// its engine-object fields set to blank children named after the field.

		static readonly List<Type> filling = new List<Type>();

		internal static Component GetOrAddBlank(GameObject go, Type type)
		{
			foreach (Component c in go.components)
				if (type.IsInstanceOfType(c)) return c;
			return AddBlank(go, type);
		}

		/// <summary>
		/// Unity's AddComponent leaves reference fields null. Here, empty serialized fields get
		/// blank values, and GameObject, Transform and component fields get blank children.
		/// </summary>
		internal static Component AddBlank(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform) || filling.Contains(type)) return null;
			return Add(go, type, c =>
			{
				filling.Add(type);
				try { Fill(c); }
				finally { filling.Remove(type); }
			});
		}

		// A plain [Serializable] object in a field gets its own engine-object fields set to the blank
		// child named after that outer field (a UICache field "Kakao" wraps the child "Kakao").
		static void Fill(Component c) { Fill(c, c, null, 0); }

		static void Fill(object target, Component c, string child, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				if (f.GetValue(target) != null) continue;
				string name = child ?? f.Name;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (IsList(ft) || (ft.IsClass && !typeof(Object).IsAssignableFrom(ft)))
				{
					if (ft.IsAbstract) continue;
					object value = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
					f.SetValue(target, value);
					if (!IsList(ft) && depth < 2) Fill(value, c, name, depth + 1);
				}
				else if (ft == typeof(GameObject)) f.SetValue(target, BlankChild(c, name));
				else if (ft == typeof(Transform)) f.SetValue(target, BlankChild(c, name).transform);
				else if (typeof(Component).IsAssignableFrom(ft)) f.SetValue(target, AddBlankOrExisting(BlankChild(c, name), ft));
			}
		}

		static Component AddBlankOrExisting(GameObject go, Type type)
		{
			foreach (Component c in go.components)
				if (type.IsInstanceOfType(c)) return c;
			return AddBlank(go, type);
		}

		static GameObject BlankChild(Component c, string name)
		{
			Transform t = c.transform.Child(name);
			return t != null ? t.gameObject : NewChild(c.transform, name);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// Public or [SerializeField] instance fields of serializable types, as the engine serializes them.
		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsGenericType) return false;
			return t.IsValueType ? t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false) : t.IsDefined(typeof(SerializableAttribute), false);
		}

		// ---- Instantiate: clones a hierarchy with its components; serialized fields are copied and
		// references into the cloned hierarchy point at the clones.

		internal static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(GameObject, GameObject)> made = new List<(GameObject, GameObject)>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component from && !(from is Transform))
					foreach (FieldInfo f in SerializedFields(from.GetType()))
						f.SetValue(kv.Value, CloneValue(f.GetValue(from), map, 0));
			foreach ((GameObject from, GameObject to) in made) to.m_ActiveSelf = from.m_ActiveSelf;
			RefreshActive(root);
			return map[original];
		}

		static bool IsNull(Object o) { return Object.IsNull(o); }

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> made)
		{
			GameObject g = new GameObject(src.name, false, false) { placeholder = src.placeholder };
			made.Add((src, g));
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null) g.transform.parent = parent;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_GameObject = g;
				g.components.Add(d);
				map[c] = d;
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneTree(child.gameObject, g.transform, map, made);
			return g;
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (depth > 7) return null;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsList(v.GetType()))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) copy.Add(CloneValue(e, map, depth + 1));
				return copy;
			}
			object obj = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(v.GetType(), true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			foreach (FieldInfo f in SerializedFields(v.GetType()))
				f.SetValue(obj, CloneValue(f.GetValue(v), map, depth + 1));
			return obj;
		}

		// ---- Destroy: takes effect at the end of the frame

		internal static void Destroy(Object obj)
		{
			if (IsNull(obj) || !pendingSet.Add(obj)) return;
			pending.Add(obj);
		}

		internal static void ProcessDestroys()
		{
			for (int i = 0; i < pending.Count; i++) DestroyNow(pending[i]);
			pending.Clear();
			pendingSet.Clear();
			objects.RemoveAll(g => g.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeCached) { go.m_ActiveSelf = false; RefreshActive(go); }
				DestroyTree(go);
				Transform p = go.transform.m_Parent;
				if (p != null) { p.children.Remove(go.transform); go.transform.m_Parent = null; }
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Disable(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		// ---- frame

		internal static void Each(Action<MonoBehaviour> act)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeCached) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && go.activeCached) act(mb);
			}
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.m_Parent == null) DestroyNow(go);
			objects.Clear();
			pending.Clear();
			pendingSet.Clear();
		}
	}
}
