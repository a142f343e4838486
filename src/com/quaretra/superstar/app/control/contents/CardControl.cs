using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// The card catalogue over Storage&lt;short, CardData&gt;, and the card-frame textures shared by
	/// every card view (tier frames per grade, level marks per grade, R-card level digits).
	/// </summary>
	public static class CardControl
	{
		private const string CLASSNAME = "CardControl";

		public enum SIZE
		{
			Small = 0,
			Large,
		}

		// Non-R cards show one level mark per step (five steps a grade, as in CardIntensifyData);
		// R cards show their level with the ten digit textures.
		const int LEVEL_MARK_COUNT = 5;
		const int DIGIT_COUNT = 10;

		public static Texture2D NullTexture;
		public static Texture2D EmptySmallTierTexture;
		public static Texture2D EmptyLargeTierTexture;
		public static Dictionary<CardGrade, Texture2D> SmallTierTextures { get; private set; }
		public static Dictionary<CardGrade, Texture2D> LargeTierTextures { get; private set; }
		static Dictionary<CardGrade, Texture2D[]> SmallLevelTextures;
		static Dictionary<CardGrade, Texture2D[]> LargeLevelTextures;
		static Texture2D[] SmallDigitTextures;
		static Texture2D[] LargeDigitTextures;

		public static void LoadTextures()
		{
			// Resources.Load returns null for a missing asset. That null is stored as is, with no
			// error raised here.
			NullTexture = Resources.Load<Texture2D>("Texture/Cards/null");
			EmptySmallTierTexture = Resources.Load<Texture2D>("Texture/Cards/Small/tier_empty");
			EmptyLargeTierTexture = Resources.Load<Texture2D>("Texture/Cards/Large/tier_empty");

			SmallTierTextures = new Dictionary<CardGrade, Texture2D>();
			LargeTierTextures = new Dictionary<CardGrade, Texture2D>();
			SmallLevelTextures = new Dictionary<CardGrade, Texture2D[]>();
			LargeLevelTextures = new Dictionary<CardGrade, Texture2D[]>();
			// Only grades from C through Max inclusive get entries. A lookup of any other grade in
			// the level maps throws KeyNotFoundException.
			for (CardGrade grade = CardGrade.C; grade <= CardGrade.Max; grade++)
			{
				SmallTierTextures[grade] = Resources.Load<Texture2D>("Texture/Cards/Small/tier_" + (int)grade);
				LargeTierTextures[grade] = Resources.Load<Texture2D>("Texture/Cards/Large/tier_" + (int)grade);
				// Level marks are numbered from 1. For grade 3 this loads level_3_1 to level_3_5
				// into indices 0 to 4, so level n is at index n - 1.
				SmallLevelTextures[grade] = LoadSeries("Texture/Cards/Small/level_" + (int)grade + "_", 1, LEVEL_MARK_COUNT);
				LargeLevelTextures[grade] = LoadSeries("Texture/Cards/Large/level_" + (int)grade + "_", 1, LEVEL_MARK_COUNT);
			}
			// Digits are numbered from 0, number_0 to number_9, so the index equals the digit.
			SmallDigitTextures = LoadSeries("Texture/Cards/Small/number_", 0, DIGIT_COUNT);
			LargeDigitTextures = LoadSeries("Texture/Cards/Large/number_", 0, DIGIT_COUNT);
		}

		/// <summary>
		/// Loads prefix+first through prefix+(first+count-1). For example, ("level_2_", 1, 5) loads
		/// level_2_1 to level_2_5.
		/// </summary>
		static Texture2D[] LoadSeries(string prefix, int first, int count)
		{
			Texture2D[] textures = new Texture2D[count];
			for (int i = 0; i < count; i++)
				textures[i] = Resources.Load<Texture2D>(prefix + (first + i));
			return textures;
		}

		public static void UnloadTextures()
		{
			UnloadTexture.Unload(ref NullTexture);
			UnloadTexture.Unload(ref EmptySmallTierTexture);
			UnloadTexture.Unload(ref EmptyLargeTierTexture);
			// All six collections are set together in LoadTextures, so this one check covers them
			// all. Unloading before loading, or twice, only clears the fields.
			if (SmallTierTextures != null)
			{
				foreach (Texture2D texture in SmallTierTextures.Values)
					UnloadOne(texture);
				foreach (Texture2D texture in LargeTierTextures.Values)
					UnloadOne(texture);
				foreach (Texture2D[] textures in SmallLevelTextures.Values)
					UnloadAll(textures);
				foreach (Texture2D[] textures in LargeLevelTextures.Values)
					UnloadAll(textures);
				UnloadAll(SmallDigitTextures);
				UnloadAll(LargeDigitTextures);
			}
			SmallTierTextures = null;
			LargeTierTextures = null;
			SmallLevelTextures = null;
			LargeLevelTextures = null;
			SmallDigitTextures = null;
			LargeDigitTextures = null;
		}

		/// <summary>
		/// Only this parameter copy is passed by ref, so the dictionary entry itself is left as it
		/// was. The dictionaries are dropped right afterwards.
		/// </summary>
		static void UnloadOne(Texture2D texture)
		{
			UnloadTexture.Unload(ref texture);
		}

		static void UnloadAll(Texture2D[] textures)
		{
			for (int i = 0; i < textures.Length; i++)
				UnloadTexture.Unload(ref textures[i]);
		}

		/// <summary>
		/// R cards get the digit textures (the level is drawn as a number); other cards get the
		/// level marks of their grade, indexed by level - 1.
		/// </summary>
		public static Texture2D[] GetSmallLevelTextures(bool isRCard, CardGrade grade)
		{
			// Requires LoadTextures first. Before that, or after UnloadTextures, a non-R lookup
			// throws on the null dictionary.
			return isRCard ? SmallDigitTextures : SmallLevelTextures[grade];
		}

		public static Texture2D[] GetLargeLevelTextures(bool isRCard, CardGrade grade)
		{
			return isRCard ? LargeDigitTextures : LargeLevelTextures[grade];
		}

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		static Dictionary<short, List<Data>> GroupMap;

		/// <summary>
		/// ArtistControl and ThemeControl are looked up when a card's Artist or Theme is read, so
		/// they only need to be open by then.
		/// </summary>
		public static void Open()
		{
			// Close first so a second Open rebuilds from the current storage instead of adding to
			// stale maps.
			Close();
			IsOpened = true;

			int count = Storage<short, CardData>.Count;
			Map = new Dictionary<short, Data>(count);
			GroupMap = new Dictionary<short, List<Data>>();
			foreach (KeyValuePair<short, CardData> kv in Storage<short, CardData>.KeyValues)
			{
				Data data = new Data(kv.Value);
				// Dictionary.Add throws on a repeated key.
				Map.Add(kv.Key, data);

				List<Data> list;
				// Groups are created on first sight, so each group list keeps storage order.
				if (!GroupMap.TryGetValue(data.GroupCode, out list))
				{
					list = new List<Data>();
					GroupMap.Add(data.GroupCode, list);
				}
				list.Add(data);
			}
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
				GroupMap = null;
			}
		}

		public static Data Find(short code)
		{
			Data data;
			// A closed control gives null rather than throwing on the null Map.
			return (IsOpened && Map.TryGetValue(code, out data)) ? data : null;
		}

		/// <summary>
		/// Every card of a group in storage order; an unknown group (or a closed control) gives an
		/// empty list.
		/// </summary>
		public static List<Data> FindToCardList(short groupCode)
		{
			List<Data> list;
			if (IsOpened && GroupMap.TryGetValue(groupCode, out list))
				return list;
			// A fresh list each time, so a caller changing it affects nothing shared.
			return new List<Data>();
		}

		public class Data
		{
			readonly CardData Raw;

			public Data(CardData raw)
			{
				Raw = raw;
			}

			public short Code
			{
				get { return Raw.code; }
			}

			public short GroupCode
			{
				get { return Raw.group; }
			}

			public short ArtistCode
			{
				get { return Raw.artist; }
			}

			public short ThemeCode
			{
				get { return Raw.theme; }
			}

			public ArtistControl.Data Artist
			{
				get { return ArtistControl.Find(Raw.artist); }
			}

			public ThemeControl.Data Theme
			{
				get { return ThemeControl.Find(Raw.theme); }
			}

			WWWFile.DownloadPath SmallImageDownloadPath_;
			public WWWFile.DownloadPath SmallImageDownloadPath
			{
				get
				{
					// Built on first read and cached per Data. Open creates new Data objects, so
					// reopening rebuilds the paths.
					if (SmallImageDownloadPath_ == null)
					{
						string url = Raw.cardImageSmall;
						// The local file path is keyed by the card code, not by the URL.
						SmallImageDownloadPath_ = new WWWFile.DownloadPath(url, AssetControl.MakeCardSmallImageFilePath(Code), UriQuery.ExtractQueryText(url));
					}
					return SmallImageDownloadPath_;
				}
			}

			WWWFile.DownloadPath LargeImageDownloadPath_;
			public WWWFile.DownloadPath LargeImageDownloadPath
			{
				get
				{
					if (LargeImageDownloadPath_ == null)
					{
						string url = Raw.cardImageLarge;
						LargeImageDownloadPath_ = new WWWFile.DownloadPath(url, AssetControl.MakeCardLargeImageFilePath(Code), UriQuery.ExtractQueryText(url));
					}
					return LargeImageDownloadPath_;
				}
			}
		}
	}
}
