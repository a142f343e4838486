using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// The character ranges allowed in text input, from Storage&lt;short, InputCharRangeData&gt;
	/// (each row a single-character min and max, inclusive).
	/// </summary>
	public static class InputControl
	{
		private const string CLASSNAME = "InputControl";

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, InputCharRangeData> Map { get; private set; }

		public static void Open()
		{
			Close();
			IsOpened = true;

			Map = new Dictionary<short, InputCharRangeData>(Storage<short, InputCharRangeData>.Count);
			foreach (KeyValuePair<short, InputCharRangeData> kv in Storage<short, InputCharRangeData>.KeyValues)
				Map.Add(kv.Key, kv.Value);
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
