/*
 * Checks three shared model pieces on their own: MusicRank.Migrate merging two ranking snapshots,
 * DisposeMap's disposal by tag, and ObserverMap's registering and notifying. DisposeMap and
 * ObserverMap hold static state, so each of their tests first resets or opens it.
 */
using System;
using System.Linq;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client.model.asset.custom;
using com.quaretra.superstar.client.storage;
using Xunit;

namespace Tests.Model
{
	public class MusicRankTests
	{
		/// <summary>
		/// Object 2 at 300 ranks above object 1 at 100.
		/// </summary>
		const string Snapshot = "[{\"objectID\":1,\"nickname\":\"a\",\"highscore\":100},{\"objectID\":2,\"nickname\":\"b\",\"highscore\":300}]";

		[Fact]
		public void MigrateMergesNewerDataSortsAndCuts()
		{
			MusicRank old = MusicRank.Create(Snapshot, MusicRank.Type.Full, 50, 0);
			// 70 against the old side's 50 makes this snapshot the newer one, so its entries win
			// where ids meet.
			MusicRank newer = MusicRank.Create("[{\"objectID\":1,\"nickname\":\"a2\",\"highscore\":400},{\"objectID\":3,\"highscore\":300},{\"objectID\":4,\"highscore\":10}]", MusicRank.Type.Full, 70, 0);
			old.Migrate(newer, 3);
			// 1 updated to 400; 2 and 3 tie at 300, the newer updatedAt (3) first; 4 is cut.
			Assert.Equal(new long[] { 1, 3, 2 }, old.ranking.Select(i => i.objectID).ToArray());
			Assert.Equal("a2", old.ranking[0].nickname);
		}

		[Fact]
		public void MigrateKeepsOldDataWhenNotNewerAndBreaksTiesByObjectID()
		{
			MusicRank old = MusicRank.Create(Snapshot, MusicRank.Type.Full, 50, 0);
			MusicRank same = MusicRank.Create("[{\"objectID\":2,\"nickname\":\"x\",\"highscore\":1},{\"objectID\":9,\"highscore\":100}]", MusicRank.Type.Full, 50, 0);
			old.Migrate(same, 10);
			// Equally new, so object 2 keeps its old 300 and name; 9 and 1 tie at 100 and the
			// higher id comes first.
			Assert.Equal(new long[] { 2, 9, 1 }, old.ranking.Select(i => i.objectID).ToArray());
			Assert.Equal("b", old.ranking[0].nickname);
			// A cut of 0 leaves no entries.
			old.Migrate(same, 0);
			Assert.Empty(old.ranking);
		}
	}

	public class DisposeMapTests
	{
		class Counted : IDisposable
		{
			public int disposed;
			public void Dispose() { ++disposed; }
		}

		[Fact]
		public void DisposeByTagTouchesOnlyThatTagOnce()
		{
			DisposeMap.Reset();
			Counted a = new Counted(), b = new Counted(), removed = new Counted();
			DisposeMap.AddObject("a", a);
			DisposeMap.AddObject("a", removed);
			DisposeMap.AddObject("b", b);
			// The removed object is no longer under "a", so disposing that tag leaves it
			// untouched.
			Assert.True(DisposeMap.RemoveObject("a", removed));
			Assert.True(DisposeMap.DisposeAllByTag("a"));
			// The first call emptied the tag, so nothing is left to dispose.
			Assert.False(DisposeMap.DisposeAllByTag("a"));
			Assert.Equal(new[] { 1, 0, 0 }, new[] { a.disposed, b.disposed, removed.disposed });
			// Only b is still held, and it is disposed here.
			DisposeMap.DisposeAll();
			Assert.Equal(1, b.disposed);
			DisposeMap.AddObject("c", a);
			DisposeMap.Reset();
			// Reset forgets the tag, so disposing by it finds nothing.
			Assert.False(DisposeMap.DisposeAllByTag("c"));
		}
	}

	public class ObserverMapTests
	{
		[Fact]
		public void NotifiesInOrderRefusesDuplicatesAndIgnoresWhenClosed()
		{
			ObserverMap.Open();
			string log = "";
			Action<int, object> first = (t, o) => log += "1" + o;
			Action<int, object> second = (t, o) => log += "2" + o;
			ObserverMap.Regist(7, first);
			ObserverMap.Regist(7, second);
			// Registering the same handler twice for one type throws.
			Assert.Throws<Exception>(() => ObserverMap.Regist(7, first));
			ObserverMap.NotifyObservers(7, "x");
			ObserverMap.Unregist(7, first);
			ObserverMap.NotifyObservers(7, "y");
			Assert.Equal("1x2x2y", log);
			// A handler that unregisters itself while notified: the ones after it are still notified.
			string heard = "";
			Action<int, object> once = null;
			once = (t, o) => { heard += "o"; ObserverMap.Unregist(8, once); };
			ObserverMap.Regist(8, once);
			ObserverMap.Regist(8, (t, o) => heard += "2");
			ObserverMap.NotifyObservers(8);
			ObserverMap.NotifyObservers(8);
			Assert.Equal("o22", heard);
			// Once closed, registering and notifying do nothing, so the log stays as it was.
			ObserverMap.Close();
			ObserverMap.Regist(7, first);
			ObserverMap.NotifyObservers(7, "z");
			Assert.Equal("1x2x2y", log);
		}
	}
}
