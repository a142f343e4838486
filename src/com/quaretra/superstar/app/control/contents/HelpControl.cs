/*
 * Builds eight static lists of tutorial help entries, a Korean and an English list for each of
 * four screens (league, music select, cards, other), and registers each entry's download path with
 * AssetControl. Each entry gets its URL from LocaleControl and its local file path from
 * AssetControl, both keyed by a base code plus the entry's index. It then builds its
 * WWWFile.DownloadPath lazily from that URL and path. Open calls Close first, so reopening drops
 * the old lists, builds new ones and registers their paths again.
 */
using System;
using com.quaretra.superstar.app.control.menu.mail.data;

namespace com.quaretra.superstar.app.control.contents
{
	public class HelpControl
	{
		#region Parameters (Variable)

		// 도움말 리스트 (리그)
		public static FastArray<TutorialUrlData> LeagueUrlList { get; private set; }

		// 도움말 영문 리스트 (리그)
		public static FastArray<TutorialUrlData> LeagueEnUrlList { get; private set; }

		// 도움말 리스트 (곡 선택)
		public static FastArray<TutorialUrlData> MusicUrlList { get; private set; }

		// 도움말 영문 리스트 (곡 선택)
		public static FastArray<TutorialUrlData> MusicEnUrlList { get; private set; }

		// 도움말 리스트 (카드)
		public static FastArray<TutorialUrlData> CardUrlList { get; private set; }

		// 도움말 영문 리스트 (카드)
		public static FastArray<TutorialUrlData> CardEnUrlList { get; private set; }

		// 도움말 리스트 (기타)
		public static FastArray<TutorialUrlData> EtcUrlList { get; private set; }

		// 도움말 영문 리스트 (기타)
		public static FastArray<TutorialUrlData> EtcEnUrlList { get; private set; }

		// 도움말 정보
		public class TutorialUrlData
		{
            /// <summary>
            /// Both lookups use localecode + index, so index 2 with base 25106001 looks up
            /// 25106003. For the file path, lang is passed as its decimal text, so English (1)
            /// becomes "1".
            /// </summary>
            public TutorialUrlData(int index, int localecode, short lang)
			{
                Index = index;
                url = LocaleControl.GetStringWantlang(localecode + index, lang);
                path = AssetControl.MakeTutorialFilePath(localecode + index, lang.ToString());
			}

            /// <summary>
            /// Index is the entry's position in its list, not the summed key.
            /// </summary>
            public int Index { get; private set; }

            // 튜토리얼 URL
            public string url { get; private set; }

            // 파일 저장 경로
            public string path { get; private set; }

            private WWWFile.DownloadPath TutorialDownloadPath_; // 튜토리얼 다운로드 경로
            public WWWFile.DownloadPath TutorialDownloadPath
            {
                get
                {
                    // The download path is built on first read and reused afterwards. Since url
                    // and path are fixed in the constructor, the cached object always matches
                    // them.
                    if (null == TutorialDownloadPath_)
                    {
                        // The query text comes from the url itself.
                        TutorialDownloadPath_ = new WWWFile.DownloadPath(url, path, UriQuery.ExtractQueryText(url), false);
                    }

                    return TutorialDownloadPath_;
                }
            }
		}

        // 언어 종류
        public enum LANGUAGE : int
        {
            None = -1,

            Korean = 0,
            English,

            /// <summary>
            /// MaxNum follows the last real language, so its value equals the language count, 2.
            /// </summary>
            MaxNum
        }

        // 화면 타입
        public enum STATE : int
        {
            None = -1,

            League = 0,    // 리그
            MusicSelect,   // 곡선택
            Cards,         // 카드
            Etc,           // 기타

            /// <summary>
            /// MaxNum follows the last real screen, so its value equals the screen count, 4.
            /// </summary>
            MaxNum
        }
        #endregion


        #region Functions (Public)

        // 초기화
        public static void Open()
		{
            // Close does nothing unless the lists are open, so a first Open just proceeds. A
            // repeated Open discards the previous lists before rebuilding them.
            Close();
            IsOpened = true;
            
            // 리그
            LeagueUrlList = new FastArray<TutorialUrlData>(6);
            LeagueEnUrlList = new FastArray<TutorialUrlData>(6);
            // Each pass adds a Korean and an English entry with the same index, so both lists of a
            // screen keep the same length. Each index refers to the same page in either language.
            for (int i = 0; i < 6; ++i)
            {
                var data = new TutorialUrlData(i, 25106001, (short)LANGUAGE.Korean);
                LeagueUrlList.Add(data);
                // Reading TutorialDownloadPath here creates the cached object, so the path
                // registered is the same one later reads return. Across all four loops this
                // registers 2 × (6 + 3 + 11 + 2) = 44 paths.
                AssetControl.AddDownloadPath(data.TutorialDownloadPath);

                var data_en = new TutorialUrlData(i, 25106001, (short)LANGUAGE.English);
                LeagueEnUrlList.Add(data_en);
                AssetControl.AddDownloadPath(data_en.TutorialDownloadPath);
            }

            // 곡 선택
            MusicUrlList = new FastArray<TutorialUrlData>(3);
            MusicEnUrlList = new FastArray<TutorialUrlData>(3);
            for (int i = 0; i < 3; ++i)
            {
                var data = new TutorialUrlData(i, 25206001, (short)LANGUAGE.Korean);
                MusicUrlList.Add(data);
                AssetControl.AddDownloadPath(data.TutorialDownloadPath);

                var data_en = new TutorialUrlData(i, 25206001, (short)LANGUAGE.English);
                MusicEnUrlList.Add(data_en);
                AssetControl.AddDownloadPath(data_en.TutorialDownloadPath);
            }

            // 카드
            CardUrlList = new FastArray<TutorialUrlData>(11);
            CardEnUrlList = new FastArray<TutorialUrlData>(11);
            for (int i = 0; i < 11; ++i)
            {
                var data = new TutorialUrlData(i, 25306001, (short)LANGUAGE.Korean);
                CardUrlList.Add(data);
                AssetControl.AddDownloadPath(data.TutorialDownloadPath);

                var data_en = new TutorialUrlData(i, 25306001, (short)LANGUAGE.English);
                CardEnUrlList.Add(data_en);
                AssetControl.AddDownloadPath(data_en.TutorialDownloadPath);
            }

            // 기타
            EtcUrlList = new FastArray<TutorialUrlData>(2);
            EtcEnUrlList = new FastArray<TutorialUrlData>(2);
            for (int i = 0; i < 2; ++i)
            {
                var data = new TutorialUrlData(i, 25406001, (short)LANGUAGE.Korean);
                EtcUrlList.Add(data);
                AssetControl.AddDownloadPath(data.TutorialDownloadPath);

                var data_en = new TutorialUrlData(i, 25406001, (short)LANGUAGE.English);
                EtcEnUrlList.Add(data_en);
                AssetControl.AddDownloadPath(data_en.TutorialDownloadPath);
            }
		}

		// 종료
		public static void Close()
		{
			// After Close every list property is null, so callers should check IsOpened before
			// reading them.
			if (IsOpened)
			{
                IsOpened = false;

                LeagueUrlList = null;
                LeagueEnUrlList = null;

                MusicUrlList = null;
                MusicEnUrlList = null;

                CardUrlList = null;
                CardEnUrlList = null;

                EtcUrlList = null;
                EtcEnUrlList = null;
			}
		}

		// 열림 여부
		public static bool IsOpened { get; private set; }

        #endregion
    }
}
