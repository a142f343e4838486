using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs IEnumerator tasks without an owning MonoBehaviour, like the engine's coroutines: the first
/// step runs inside AddTask, later steps on a hidden DontDestroyOnLoad runner. A yielded null or
/// number resumes next frame, WaitForEndOfFrame at the end of the frame (LateUpdate),
/// WaitForSeconds after that much game time, AsyncOperation once done, and a yielded IEnumerator
/// runs nested until it ends. An exception ends the task and is logged. A task that is removed, or
/// whose runner is destroyed (Host.Reset), stops and its enumerators are disposed (finally blocks run).
/// </summary>
public static class CoroutineTaskManager
{
	enum WAIT { Frame, EndOfFrame, Seconds, Async }

	sealed class Task
	{
		public Coroutine Handle;
		public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		public WAIT Wait;
		public int Frame;
		public bool InLate;
		public float Until;
		public AsyncOperation Async;
		public bool Removed;
		public bool Running;
	}

	/// <summary>The hidden runner; its Update and LateUpdate drive the tasks.</summary>
	public sealed class Runner : MonoBehaviour
	{
		void Update()
		{
			Step(false);
		}

		void LateUpdate()
		{
			Step(true);
		}

		void OnDestroy()
		{
			if (ReferenceEquals(Instance, this)) {
				Instance = null;
				foreach (Task t in Tasks.ToArray()) {
					Finish(t);
				}
			}
		}
	}

	static readonly List<Task> Tasks = new List<Task>();
	static Runner Instance;

	public static Coroutine AddTask(IEnumerator routine)
	{
		if (routine == null) {
			throw new ArgumentNullException("routine");
		}
		if (Instance == null) {
			GameObject go = new GameObject("CoroutineTaskManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			Instance = go.AddComponent<Runner>();
		}
		Task t = new Task { Handle = new Coroutine() };
		t.Stack.Push(routine);
		Tasks.Add(t);
		Advance(t, false);
		return t.Handle;
	}

	public static void RemoveTask(Coroutine c)
	{
		for (int i = 0; i < Tasks.Count; ++i) {
			if (Tasks[i].Handle == c) {
				Finish(Tasks[i]);
				return;
			}
		}
	}

	static void Step(bool late)
	{
		Task[] snapshot = Tasks.ToArray();
		foreach (Task t in snapshot) {
			if (t.Removed) {
				continue;
			}
			bool ready;
			switch (t.Wait) {
			case WAIT.EndOfFrame: ready = late && (!t.InLate || t.Frame < Time.frameCount); break;
			case WAIT.Seconds: ready = !late && Time.time >= t.Until; break;
			case WAIT.Async: ready = !late && (t.Async == null || t.Async.isDone); break;
			default: ready = !late && t.Frame < Time.frameCount; break;
			}
			if (ready) {
				Advance(t, late);
			}
		}
	}

	/// <summary>Steps the innermost enumerator until it yields something to wait on.</summary>
	static void Advance(Task t, bool late)
	{
		for (;;) {
			IEnumerator e = t.Stack.Peek();
			bool more;
			t.Running = true;
			try {
				more = e.MoveNext();
			} catch (Exception ex) {
				Debug.LogError(ex);
				t.Running = false;
				Finish(t);
				return;
			}
			t.Running = false;
			if (t.Removed) {
				Finish(t);
				return;
			}
			if (!more) {
				t.Stack.Pop();
				if (t.Stack.Count == 0) {
					Finish(t);
					return;
				}
				continue;
			}
			object y = e.Current;
			IEnumerator nested = y as IEnumerator;
			if (nested != null) {
				t.Stack.Push(nested);
				continue;
			}
			t.Frame = Time.frameCount;
			t.InLate = late;
			t.Async = null;
			if (y is WaitForEndOfFrame) {
				t.Wait = WAIT.EndOfFrame;
			} else if (y is WaitForSeconds) {
				t.Wait = WAIT.Seconds;
				t.Until = Time.time + ((WaitForSeconds)y).seconds;
			} else if (y is AsyncOperation) {
				t.Wait = WAIT.Async;
				t.Async = (AsyncOperation)y;
			} else {
				t.Wait = WAIT.Frame;
			}
			return;
		}
	}

	/// <summary>Drops the task; its enumerators are disposed once it is not inside a step.</summary>
	static void Finish(Task t)
	{
		t.Removed = true;
		Tasks.Remove(t);
		while (!t.Running && t.Stack.Count > 0) {
			IDisposable d = t.Stack.Pop() as IDisposable;
			try {
				if (d != null) {
					d.Dispose();
				}
			} catch (Exception ex) {
				Debug.LogError(ex);
			}
		}
	}
}
