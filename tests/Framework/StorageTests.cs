/*
 * Opens one card table under a tag, edits it, walks its rows in order, then checks that disposing
 * only that tag closes and empties the table.
 */
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;
using Xunit;

namespace Tests.Framework
{
	public class StorageTests
	{
		[Fact]
		public void ATableOpenedUnderATagKeepsItUntilTheTagIsDisposed()
		{
			// Clears every tag first, so the dispose results below depend on this test alone.
			DisposeMap.Reset();
			// As UserControl.Open: empty under "Account"; as CardInventory.getCardList: refilled,
			// the tag kept; of two rows with one key the last wins, in the first one's place.
			Storage<long, Card>.Open(null, (Card c) => c.objectID, "Account");
			Storage<long, Card>.Open(new[] { new Card { objectID = 7, level = 1 }, new Card { objectID = 3 }, new Card { objectID = 7, level = 2 } }, (Card c) => c.objectID);
			Storage<long, Card>.Add(5, new Card { objectID = 5 });
			Assert.True(Storage<long, Card>.Remove(3));
			List<long> keys = new List<long>();
			// The rows 7, 3, 7 collapse to 7, 3; Add appends 5; removing 3 leaves 7, 5.
			for (var node = Storage<long, Card>.First; node != null; node = node.Next) keys.Add(node.Value.Key);
			Assert.Equal(new long[] { 7, 5 }, keys);
			Assert.Equal(2, Storage<long, Card>.Find(7).level);
			Assert.Null(Storage<long, Card>.Find(3));

			// No table here is tagged "Asset", so this reports false and leaves the cards open.
			Assert.False(DisposeMap.DisposeAllByTag("Asset"));
			Assert.True(Storage<long, Card>.IsOpened);
			Assert.True(DisposeMap.DisposeAllByTag("Account"));
			Assert.False(Storage<long, Card>.IsOpened);
			Assert.Equal(0, Storage<long, Card>.Count);
			Assert.False(Storage<long, Card>.Contains(7));
		}
	}
}
