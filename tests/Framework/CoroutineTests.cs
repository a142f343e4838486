using System.Collections;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	public class CoroutineTests
	{
		/// <summary>
		/// The finally block counts each end in n[3], whether the task ends by its signal, by
		/// RemoveTask or when its runner is destroyed.
		/// </summary>
		static IEnumerator Count(CancellableSignal signal, int[] n, int i)
		{
			try {
				while (!CancellableSignal.IsCanceled(signal)) {
					n[i]++;
					yield return null;
				}
			} finally {
				n[3]++;
			}
		}

		[Fact]
		public void TasksEndOnTheirSignalOnRemoveTaskAndOnReset()
		{
			Host.Reset();
			bool closed = false;
			int[] n = new int[4];
			CancellableSignal byCondition = new CancellableSignal(() => closed);
			CancellableSignal byCall = new CancellableSignal();
			CoroutineTaskManager.AddTask(Count(byCondition, n, 0));
			CoroutineTaskManager.AddTask(Count(byCall, n, 1));
			Coroutine removed = CoroutineTaskManager.AddTask(Count(null, n, 2));
			Host.Frame();
			Host.Frame();
			closed = true;
			CancellableSignal.Cancel(byCall);
			CoroutineTaskManager.RemoveTask(removed);
			// AddTask runs the first step at once, and two frames make 3. RemoveTask ends its task
			// immediately, while the two signalled tasks end only on the next frame.
			Assert.Equal(new[] { 3, 3, 3, 1 }, n);
			Host.Frame();
			Assert.Equal(new[] { 3, 3, 3, 3 }, n);
			closed = false;
			// A signal built on a condition stays cancelled after the condition turns false again.
			Assert.True(CancellableSignal.IsCanceled(byCondition));

			// Host.Reset destroys the hidden runner, and its tasks end with it.
			CoroutineTaskManager.AddTask(Count(null, n, 0));
			Host.Reset();
			Host.Frame();
			// The new task counts once when it is added, then ends on reset without another step.
			Assert.Equal(new[] { 4, 3, 3, 4 }, n);
		}
	}
}
