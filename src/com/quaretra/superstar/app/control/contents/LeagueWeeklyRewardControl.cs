using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Weekly league rewards over Storage&lt;short, LeagueWeeklyRewardData&gt;. Map keeps the rows
	/// ordered by class, then grade, so the rewards of one class come out first place first.
	/// </summary>
	public static class LeagueWeeklyRewardControl
	{
		private const string CLASSNAME = "LeagueWeeklyRewardControl";

		public class Data
		{
			readonly LeagueWeeklyRewardData Raw;

			public Data(LeagueWeeklyRewardData raw)
			{
				Raw = raw;
			}

			public short Code
			{
				get { return Raw.code; }
			}

			public LeagueWeeklyClass LeagueClass
			{
				get { return Raw.leagueClass; }
			}

			public int Grade
			{
				get { return Raw.grade; }
			}

			public ItemCategory ItemType
			{
				get { return Raw.itemCategory; }
			}

			public int Quantity
			{
				get { return Raw.quantity; }
			}
		}

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			List<Data> list = new List<Data>(Storage<short, LeagueWeeklyRewardData>.Count);
			foreach (KeyValuePair<short, LeagueWeeklyRewardData> kv in Storage<short, LeagueWeeklyRewardData>.KeyValues)
				list.Add(new Data(kv.Value));
			list.Sort((l, r) => l.LeagueClass != r.LeagueClass ? l.LeagueClass.CompareTo(r.LeagueClass) :
				l.Grade != r.Grade ? l.Grade.CompareTo(r.Grade) : l.Code.CompareTo(r.Code));

			// A dictionary enumerates in insertion order as long as nothing is removed.
			Map = new Dictionary<short, Data>(list.Count);
			foreach (Data data in list)
				Map.Add(data.Code, data);
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}
	}
}
