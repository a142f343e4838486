using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Groups WWWFile results: combined progress, done when all are done (or cancelled), and Callback
/// once after Start when all are done.
/// </summary>
public class WWWFileWaiting
{
	readonly List<WWWFile.Result> results = new List<WWWFile.Result>();
	bool started, canceled;

	public Action<WWWFileWaiting> Callback;

	public void Add(WWWFile.Result result)
	{
		if (result != null) {
			results.Add(result);
		}
	}

	public void Start()
	{
		if (!started) {
			started = true;
			CoroutineTaskManager.AddTask(Watch());
		}
	}

	/// <summary>Cancels the results still pending; Callback is not run.</summary>
	public void Cancel()
	{
		canceled = true;
		foreach (WWWFile.Result r in results) {
			WWWFile.Cancel(r);
		}
	}

	public float Progress
	{
		get {
			if (results.Count == 0) {
				return 1f;
			}
			float sum = 0f;
			foreach (WWWFile.Result r in results) {
				sum += r.Value.Progress;
			}
			return sum / results.Count;
		}
	}

	public bool IsDone
	{
		get {
			if (canceled) {
				return true;
			}
			foreach (WWWFile.Result r in results) {
				if (!r.Value.IsDone) {
					return false;
				}
			}
			return true;
		}
	}

	IEnumerator Watch()
	{
		while (!IsDone) {
			yield return null;
		}
		if (!canceled && Callback != null) {
			Callback(this);
		}
	}
}
