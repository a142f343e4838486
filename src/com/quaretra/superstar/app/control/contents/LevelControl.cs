using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// The player level table, read straight from Storage&lt;short, LevelData&gt; (keyed by level),
	/// so it follows the table whenever that is opened; AssetControl has no Open/Close for it.
	/// Level L starts at AccrueExp(L) and needs Exp(L) more to reach L + 1.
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

		/// <summary>
		/// The highest level in the table; 0 while the table is empty.
		/// </summary>
		public static int MaxLevel
		{
			get
			{
				int max = 0;
				foreach (KeyValuePair<short, LevelData> kv in Storage<short, LevelData>.KeyValues)
				{
					if (max < kv.Key)
						max = kv.Key;
				}
				return max;
			}
		}

		public static Data Find(short level)
		{
			LevelData raw = Storage<short, LevelData>.Find(level);
			return raw != null ? new Data(raw) : null;
		}

		/// <summary>
		/// The highest level whose AccrueExp is at or below totalExp (at least 1), e.g. with
		/// levels starting at 0, 100 and 250, a total of 180 is level 2.
		/// </summary>
		public static int GetLevel(int totalExp)
		{
			int level = 1;
			foreach (KeyValuePair<short, LevelData> kv in Storage<short, LevelData>.KeyValues)
			{
				if (kv.Value.accrueExp <= totalExp && level < kv.Key)
					level = kv.Key;
			}
			return level;
		}
	}
}
