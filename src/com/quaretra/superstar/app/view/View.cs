using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	/// <summary>
	/// Base of every view. The scene registers handlers with AddEvent and the view fires them with
	/// DoEvent; child views are kept in named groups so IsDoneHierarchy can poll the IWaitable ones.
	/// </summary>
	public abstract class View : MonoBehaviour
	{
		/// <summary>Events shared by every view; BACK is Define.EVENT.Back, wired by Scene.Open.</summary>
		public enum EVENT
		{
			BACK = (int)Define.EVENT.Back,
		}

		readonly Dictionary<int, Action<int, GameObject>> Events = new Dictionary<int, Action<int, GameObject>>();
		readonly Dictionary<string, List<View>> Views = new Dictionary<string, List<View>>();

		/// <summary>Adds a handler; a second one for the same event runs after the first.</summary>
		public void AddEvent(int evt, Action<int, GameObject> handler)
		{
			Events[evt] = FindEvent(evt) + handler;
		}

		/// <summary>The handlers of the event, or null when none is registered.</summary>
		public Action<int, GameObject> FindEvent(int evt)
		{
			Action<int, GameObject> h;
			return Events.TryGetValue(evt, out h) ? h : null;
		}

		/// <summary>Runs the handlers of the event; an event nobody registered is dropped.</summary>
		public void DoEvent(int evt, GameObject go = null)
		{
			Action<int, GameObject> h = FindEvent(evt);
			if (null != h) h(evt, go);
		}

		/// <summary>Registers a child view under a group; null and repeated children are skipped.</summary>
		public void AddView(string group, View child)
		{
			if (null == (object)child) return;
			List<View> list;
			if (!Views.TryGetValue(group, out list)) Views[group] = list = new List<View>();
			if (!list.Contains(child)) list.Add(child);
		}

		public void AddViews(string group, IEnumerable<View> children)
		{
			if (null == children) return;
			foreach (View child in children) AddView(group, child);
		}

		/// <summary>
		/// True when this view and every registered child below it that is IWaitable reports IsDone.
		/// Destroyed children are skipped.
		/// </summary>
		public bool IsDoneHierarchy
		{
			get
			{
				IWaitable w = this as IWaitable;
				if (null != w && !w.IsDone) return false;
				foreach (List<View> list in Views.Values)
				{
					foreach (View child in list)
					{
						if (child && child != this && !child.IsDoneHierarchy) return false;
					}
				}
				return true;
			}
		}
	}
}
