/*
 * Builds and merges a music leaderboard. Create deserializes an Item array from JSON text and
 * stamps every entry with one updatedAt; Migrate folds another MusicRank's entries into this one
 * by objectID, keeping the newer copy, then sorts by score and trims to a cutline.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset.custom {
	public class MusicRank {
		/// <summary>
		/// Every deserialized entry gets the same updatedAt, which later decides which copy wins in
		/// Migrate; type and nextUpdate are stored as given.
		/// </summary>
		public static MusicRank Create(string jsonText, Type type, long updatedAt, long nextUpdate) {
			MusicRank musicRank = new MusicRank();

			musicRank.type = type;
			musicRank.nextUpdate = nextUpdate;
			musicRank.ranking = JsonConvert.DeserializeObject<Item[]>(jsonText);
			for(int i = 0, len = musicRank.ranking.Length; i < len; ++i) {
				musicRank.ranking[i].updatedAt = updatedAt;
			}

			return musicRank;
		}

		public Type type { get; set; }
		public long nextUpdate { get; set; }
		public Item[] ranking { get; set; }

		public void Migrate(MusicRank another, int cutline) {
			// The list starts from this ranking's own objects, so entries updated in place below
			// also show up in it.
			List<Item> rankList = new List<Item>(this.ranking);

			for(int i = 0, len = another.ranking.Length; i < len; ++i) {
				bool isBreak = false;
				Item newRank = another.ranking[i];

				for(int j = 0, len2 = this.ranking.Length; j < len2; ++j) {
					Item oldRank = this.ranking[j];
					// The same object reference means the entry is already present, so it is
					// skipped without copying.
					if(oldRank == newRank) {
						isBreak = true;
						break;
					}
					if(oldRank.objectID == newRank.objectID) {
						// Fields are copied only when the incoming entry is strictly newer; equal
						// timestamps keep the old values. Either way a matching objectID is not
						// added again.
						if(oldRank.updatedAt < newRank.updatedAt) {
							oldRank.nickname = newRank.nickname;
							oldRank.profileImage = newRank.profileImage;
							oldRank.leaderCard = newRank.leaderCard;

							oldRank.highscore = newRank.highscore;
							oldRank.updatedAt = newRank.updatedAt;
						}
						isBreak = true;
						break;
					}
				}

				if(isBreak) continue;
				
				rankList.Add(newRank);
			}

			// Orders by highscore descending, then updatedAt descending, then objectID descending;
			// e.g. 900 at t5, 900 at t9 and 800 sort as 900 at t9, 900 at t5, 800.
			rankList.Sort(delegate(Item l, Item r) {
				if(l.highscore < r.highscore) return 1;
				if(l.highscore > r.highscore) return -1;
				if(l.updatedAt < r.updatedAt) return 1;
				if(l.updatedAt > r.updatedAt) return -1;
				if(l.objectID < r.objectID) return 1;
				if(l.objectID > r.objectID) return -1;
				return 0;
			});

			// Drops every index from cutline upward: with 5 entries and cutline 3, indices 4 and 3
			// go, leaving the top 3; a cutline at or above Count removes nothing.
			for(int i = rankList.Count - 1; i >= cutline; --i) {
				rankList.RemoveAt(i);
			}
			
			this.ranking = rankList.ToArray();
		}

		public enum Type {
			Empty = 0,
			Summary = 1,
			Full = 2
		}

		public class Item : superstar.client.model.account.based.IUpdatedAt, superstar.client.model.account.based.IUser {
			public long objectID { get; set; }
			public string nickname { get; set; }
			public short? profileImage { get; set; }
			public superstar.client.model.account.LeaderCard leaderCard { get; set; }
			public int highscore { get; set; }
			public long updatedAt { get; set; }
		}
	}
}
