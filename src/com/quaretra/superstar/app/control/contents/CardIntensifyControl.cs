using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Intensify rates and prices over Storage&lt;short, CardIntensifyData&gt;. A row is the card
	/// being intensified, keyed by its intensify code; its thirty columns (C1..C5, B1..B5, A1..A5,
	/// S1..S5, R1..R10) are the material card, in intensify code order 0..29
	/// (see InventoryControl.CardItem.IntensifyCode).
	/// </summary>
	public static class CardIntensifyControl
	{
		private const string CLASSNAME = "CardIntensifyControl";

		public class Item
		{
			public Item(double rate, int price)
			{
				Rate = rate;
				Price = price;
			}

			public double Rate { get; private set; }
			public int Price { get; private set; }
		}

		public static bool IsOpened { get; private set; }

		static Dictionary<short, Item[]> Map;

		public static void Open()
		{
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Item[]>(Storage<short, CardIntensifyData>.Count);
			foreach (KeyValuePair<short, CardIntensifyData> kv in Storage<short, CardIntensifyData>.KeyValues)
			{
				CardIntensifyData d = kv.Value;
				Map.Add(kv.Key, new Item[] {
					new Item(d.C1, d.C1Price), new Item(d.C2, d.C2Price), new Item(d.C3, d.C3Price), new Item(d.C4, d.C4Price), new Item(d.C5, d.C5Price),
					new Item(d.B1, d.B1Price), new Item(d.B2, d.B2Price), new Item(d.B3, d.B3Price), new Item(d.B4, d.B4Price), new Item(d.B5, d.B5Price),
					new Item(d.A1, d.A1Price), new Item(d.A2, d.A2Price), new Item(d.A3, d.A3Price), new Item(d.A4, d.A4Price), new Item(d.A5, d.A5Price),
					new Item(d.S1, d.S1Price), new Item(d.S2, d.S2Price), new Item(d.S3, d.S3Price), new Item(d.S4, d.S4Price), new Item(d.S5, d.S5Price),
					new Item(d.R1, d.R1Price), new Item(d.R2, d.R2Price), new Item(d.R3, d.R3Price), new Item(d.R4, d.R4Price), new Item(d.R5, d.R5Price),
					new Item(d.R6, d.R6Price), new Item(d.R7, d.R7Price), new Item(d.R8, d.R8Price), new Item(d.R9, d.R9Price), new Item(d.R10, d.R10Price),
				});
			}
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				Map = null;
			}
		}

		/// <summary>
		/// Null while closed, for an unknown row, or for a material code outside 0..29.
		/// </summary>
		public static Item Find(short selectIntensifyCode, short materialIntensifyCode)
		{
			Item[] row;
			if (IsOpened && Map.TryGetValue(selectIntensifyCode, out row) &&
				0 <= materialIntensifyCode && materialIntensifyCode < row.Length)
			{
				return row[materialIntensifyCode];
			}
			return null;
		}
	}
}
