using System;
using System.Collections.Generic;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Promotion events over Storage&lt;long, EventData&gt; (served as "PromotionData" and keyed by
	/// the 64-bit code). PromotionControl pairs each server event status with its row here.
	/// </summary>
	public static class EventControl
	{
		private const string CLASSNAME = "EventControl";

		public class Data
		{
			readonly EventData Raw;

			public Data(EventData raw)
			{
				Raw = raw;
			}

			public long Code
			{
				get { return Raw.code64; }
			}

			public short Index
			{
				get { return Raw.index; }
			}

			public EventCategory Type
			{
				get { return Raw.eventType; }
			}

			// The window in which the event counts progress.
			public Term ActivatedTerm
			{
				get { return TypeUtility.ToTerm(Raw, 0, 0); }
			}

			// An open start reads as DateTime.MinValue.
			public DateTime StartTime
			{
				get { return Raw.timeStartAt.HasValue ? Raw.timeStartAt.Value.MsToDateTime() : DateTime.MinValue; }
			}

			// Rewards can be claimed until this time; without expiredAt the event end applies, and
			// without either it never expires.
			public DateTime ExpiredTime
			{
				get
				{
					long? at = Raw.expiredAt.HasValue ? Raw.expiredAt : Raw.timeEndAt;
					return at.HasValue ? at.Value.MsToDateTime() : DateTime.MaxValue;
				}
			}

			// Step codes for EventStepControl; an unused slot is -1, which finds no step.
			public short Step1 { get { return Raw.step1 ?? -1; } }
			public short Step2 { get { return Raw.step2 ?? -1; } }
			public short Step3 { get { return Raw.step3 ?? -1; } }
			public short Step4 { get { return Raw.step4 ?? -1; } }
			public short Step5 { get { return Raw.step5 ?? -1; } }
			public short Step6 { get { return Raw.step6 ?? -1; } }
			public short Step7 { get { return Raw.step7 ?? -1; } }
		}

		public static bool IsOpened { get; private set; }

		public static Dictionary<long, Data> Map { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			Map = new Dictionary<long, Data>(Storage<long, EventData>.Count);
			foreach (KeyValuePair<long, EventData> kv in Storage<long, EventData>.KeyValues)
				Map.Add(kv.Key, new Data(kv.Value));
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}

		public static Data Find(long code)
		{
			Data data;
			return (IsOpened && Map.TryGetValue(code, out data)) ? data : null;
		}
	}
}
