using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// The player level table over Storage&lt;short, LevelData&gt;, keyed by level. AssetControl
	/// does not open it, so the map is built from storage on first use and again whenever the
	/// storage row count changes.
	/// </summary>
	public static class LevelControl
	{
		private const string CLASSNAME = "LevelControl";

		public class Data
		{
			readonly LevelData Raw;

			public Data(LevelData raw)
			{
				Raw = raw;
			}

			public short Level
			{
				get { return Raw.code; }
			}

			// Experience needed inside this level to reach the next one.
			public int Exp
			{
				get { return Raw.exp; }
			}

			// Total experience at which this level starts.
			public int AccrueExp
			{
				get { return Raw.accrueExp; }
			}
		}

		static Dictionary<short, Data> Map_;

		static Dictionary<short, Data> Map
		{
			get
			{
				int count = Storage<short, LevelData>.Count;
				if (Map_ == null || Map_.Count != count)
				{
					Map_ = new Dictionary<short, Data>(count);
					MaxLevel_ = 0;
					foreach (KeyValuePair<short, LevelData> kv in Storage<short, LevelData>.KeyValues)
					{
						Map_.Add(kv.Key, new Data(kv.Value));
						if (MaxLevel_ < kv.Key)
							MaxLevel_ = kv.Key;
					}
				}
				return Map_;
			}
		}

		static int MaxLevel_;

		/// <summary>
		/// The highest level in the table; 0 while the table is empty.
		/// </summary>
		public static int MaxLevel
		{
			get { return Map.Count == 0 ? 0 : MaxLevel_; }
		}

		public static Data Find(short level)
		{
			Data data;
			return Map.TryGetValue(level, out data) ? data : null;
		}

		/// <summary>
		/// The highest level whose AccrueExp is at or below totalExp (at least 1), e.g. with
		/// levels starting at 0, 100 and 250, a total of 180 is level 2.
		/// </summary>
		public static int GetLevel(int totalExp)
		{
			int level = 1;
			foreach (Data data in Map.Values)
			{
				if (data.AccrueExp <= totalExp && level < data.Level)
					level = data.Level;
			}
			return level;
		}
	}
}
