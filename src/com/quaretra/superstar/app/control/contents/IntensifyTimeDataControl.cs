/*
 * Wraps every IntensifyTimeData record in Storage in a Data object when Open runs. Map indexes the
 * records by their short key, and DisplayList keeps them in storage enumeration order; both hold
 * the same instances. Close nulls both collections and clears the flags, and GetData looks a
 * record up by code.
 */
using System.Collections.Generic;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.app.util;

namespace com.quaretra.superstar.app.control.contents
{
    public class IntensifyTimeDataControl
	{
        private const string CLASSNAME = "IntensifyTimeDataControl";

        #region Parameters (Variable)

        public class Data
        {
            public Data(IntensifyTimeData asset)
            {
                Asset = asset;
            }

            public IntensifyTimeData Asset { get; private set; }

            public Term DisplayTerm
            {
                get
                {
                    // Recomputed from the asset on every read; the result is not cached.
                    return TypeUtility.ToTerm(Asset, 5, -5);
                }
            }
        }

        #endregion


        #region Functions (Public)

        // 초기화
        public static void Open()
		{
			Close();
			IsOpened = true;

            int count = Storage<short, IntensifyTimeData>.Count;
            // Both collections are sized to the storage count so they don't grow while filling.
            Map = new Dictionary<short, Data>(count);
            DisplayList = new FastArray<Data>(count);
            foreach (var pair in Storage<short, IntensifyTimeData>.KeyValues)
			{
                Data data = new Data(pair.Value);

                // Dictionary.Add throws on a repeated key.
                Map.Add(pair.Key, data);
                DisplayList.Add(data);
			}

            // IsLoaded becomes true only after both collections are filled, while IsOpened is set
            // before filling starts.
            IsLoaded = true;
		}

		// 종료
		public static void Close()
		{
			if (IsOpened)
			{
                IsOpened = false;

                IsLoaded = false;
                Map = null;
                DisplayList = null;
			}
		}

        // 개조/강화 목록 얻기
        public static Dictionary<short, Data> Map { get; private set; }

        // 개조/강화 리스트 (UI에 표시할 순서로 된 리스트)
        public static FastArray<Data> DisplayList { get; private set; }

		// 열림 여부
		public static bool IsOpened { get; private set; }

        // 로딩 여부
        public static bool IsLoaded { get; private set; }

        // 코드에 해당하는 데이터 가져오기
        public static Data GetData(short code)
        {
            // Negative codes return null without touching Map. Any other code needs Open to have
            // run, because Map is null before Open and after Close.
            if (0 > code)
                return null;

            Data data;
            if (Map.TryGetValue(code, out data))
                return data;

            return null;
        }

        #endregion
    }
}
