using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	public class CoroutineTests
	{
		class Probe : MonoBehaviour
		{
			public List<string> Log;
			void Update() { Log.Add("u" + Time.frameCount); }
		}

		static IEnumerator Steps(List<string> log)
		{
			log.Add("a" + Time.frameCount);
			yield return null;
			log.Add("b" + Time.frameCount);
			yield return new WaitForEndOfFrame();
			log.Add("w" + Time.frameCount);
			yield return 0;
			log.Add("c" + Time.frameCount);
			yield return Inner(log);
			log.Add("d" + Time.frameCount);
			yield return new WaitForSeconds(0.04f);
			log.Add("e" + Time.frameCount);
		}

		static IEnumerator Inner(List<string> log)
		{
			log.Add("i" + Time.frameCount);
			yield return null;
			log.Add("j" + Time.frameCount);
		}

		[Fact]
		public void EachYieldKindResumesWhenTheCallersExpect()
		{
			Host.Reset();
			List<string> log = new List<string>();
			CoroutineTaskManager.AddTask(Steps(log));
			new GameObject("probe").AddComponent<Probe>().Log = log;
			// The first step runs inside AddTask.
			Assert.Equal("a0", string.Join(" ", log));
			for (int i = 0; i < 6; i++) Host.Frame();
			// null/0: next frame; end of frame: after every Update of the same frame; a nested
			// enumerator starts at once and the outer goes on in the frame it ends; 0.04 s from
			// 0.05 s resumes at frame 6 (0.1 s).
			Assert.Equal("a0 b1 u1 w1 c2 i2 u2 j3 d3 u3 u4 u5 e6 u6", string.Join(" ", log));
		}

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
			Assert.Equal(new[] { 3, 3, 3, 1 }, n);
			Host.Frame();
			Assert.Equal(new[] { 3, 3, 3, 3 }, n);
			closed = false;
			Assert.True(CancellableSignal.IsCanceled(byCondition));

			// Host.Reset destroys the hidden runner, and its tasks end with it.
			CoroutineTaskManager.AddTask(Count(null, n, 0));
			Host.Reset();
			Host.Frame();
			Assert.Equal(new[] { 4, 3, 3, 4 }, n);
		}
	}
}
