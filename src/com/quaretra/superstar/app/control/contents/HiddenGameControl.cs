using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// Hidden bonus songs over Storage&lt;short, HiddenGameData&gt;. After a result one of the rows
	/// in their display term may be drawn, each with its own chance (rate, in percent) and an optional
	/// condition on the play just finished (conditionScript, see IsConditionMet).
	/// </summary>
	public static class HiddenGameControl
	{
		private const string CLASSNAME = "HiddenGameControl";

		public class Data
		{
			readonly HiddenGameData Raw;

			public Data(HiddenGameData raw)
			{
				Raw = raw;
			}

			public short Code
			{
				get { return Raw.code; }
			}

			public short MusicCode
			{
				get { return Raw.musicCode; }
			}

			// Null leaves the player's own difficulty choice.
			public Difficult? ForceDifficult
			{
				get { return Raw.forceDifficult; }
			}

			public float Rate
			{
				get { return Raw.rate; }
			}

			public string ConditionScript
			{
				get { return Raw.conditionScript; }
			}

			public Term DisplayTerm
			{
				get { return TypeUtility.ToTerm(Raw, 5, -5); }
			}

			WWWFile.DownloadPath LoadingImageDownloadPath_;
			public WWWFile.DownloadPath LoadingImageDownloadPath
			{
				get
				{
					if (LoadingImageDownloadPath_ == null)
					{
						string url = Raw.loadingImage;
						LoadingImageDownloadPath_ = new WWWFile.DownloadPath(url, AssetControl.MakeHiddenLoadingImageFilePath(Code), UriQuery.ExtractQueryText(url));
					}
					return LoadingImageDownloadPath_;
				}
			}
		}

		public static bool IsOpened { get; private set; }

		public static Dictionary<short, Data> Map { get; private set; }

		/// <summary>
		/// Every row queues its loading image, so a drawn hidden game can show it at once.
		/// </summary>
		public static void Open()
		{
			Close();
			IsOpened = true;

			Map = new Dictionary<short, Data>(Storage<short, HiddenGameData>.Count);
			foreach (KeyValuePair<short, HiddenGameData> kv in Storage<short, HiddenGameData>.KeyValues)
			{
				Data data = new Data(kv.Value);
				Map.Add(kv.Key, data);
				if (!string.IsNullOrEmpty(kv.Value.loadingImage))
					AssetControl.AddDownloadPath(data.LoadingImageDownloadPath);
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
		/// True while some row is inside its display term.
		/// </summary>
		public static bool IsEnabled
		{
			get
			{
				if (IsOpened)
				{
					DateTime now = TimeControl.CurrentTime;
					foreach (Data data in Map.Values)
					{
						if (data.DisplayTerm.Contains(now))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Draws among the rows in their display term whose condition the play just finished meets,
		/// in code order: each row wins with its rate (percent), and the first winner is returned;
		/// null when none wins.
		/// </summary>
		public static Data GetHiddenGame()
		{
			if (!IsOpened)
				return null;

			DateTime now = TimeControl.CurrentTime;
			List<Data> list = new List<Data>(Map.Values);
			list.Sort((l, r) => l.Code.CompareTo(r.Code));
			foreach (Data data in list)
			{
				if (data.DisplayTerm.Contains(now) && IsConditionMet(data) && UnityEngine.Random.Range(0f, 100f) < data.Rate)
					return data;
			}
			return null;
		}

		static readonly Regex Clause = new Regex(@"^\s*(\w+)\s*(==|!=|>=|<=|>|<)\s*(\S+)\s*$");

		/// <summary>
		/// The conditionScript is a test on the play just finished: clauses joined by "&amp;&amp;", each
		/// "Name Op Value" (Op: == != &gt;= &lt;= &gt; &lt;), e.g. "MusicCode == 101 &amp;&amp; IsStageClear == true".
		/// Names are MusicCode and Difficult (GameControl's selection, Difficult as its number) and
		/// the fields of GameControl.Results (TotalScore, MaxCombo, MissCount ...; flags compare with
		/// true/false). An empty script always holds; a malformed clause or an unknown name never.
		/// </summary>
		static bool IsConditionMet(Data data)
		{
			if (string.IsNullOrEmpty(data.ConditionScript))
				return true;
			foreach (string clause in data.ConditionScript.Split(new string[] { "&&" }, StringSplitOptions.None))
			{
				Match m = Clause.Match(clause);
				double left, right;
				if (!m.Success || !TryGetValue(m.Groups[1].Value, out left) || !TryParse(m.Groups[3].Value, out right))
				{
					UnityEngine.Debug.LogWarningFormat("{0}: condition of {1} not understood: {2}", CLASSNAME, data.Code, clause);
					return false;
				}
				int c = left.CompareTo(right);
				switch (m.Groups[2].Value)
				{
					case "==": if (c != 0) return false; break;
					case "!=": if (c == 0) return false; break;
					case ">=": if (c < 0) return false; break;
					case "<=": if (c > 0) return false; break;
					case ">": if (c <= 0) return false; break;
					default: if (c >= 0) return false; break;
				}
			}
			return true;
		}

		static bool TryGetValue(string name, out double value)
		{
			object v = null;
			if (name == "MusicCode")
				v = GameControl.SelectedMusicCode;
			else if (name == "Difficult")
				v = (int)GameControl.SelectedDifficult;
			else if (GameControl.ResultsInstance != null)
			{
				FieldInfo field = typeof(GameControl.Results).GetField(name);
				if (field != null)
					v = field.GetValue(GameControl.ResultsInstance);
			}
			return TryParse(v is bool ? ((bool)v ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture), out value);
		}

		static bool TryParse(string text, out double value)
		{
			if (text == "true" || text == "false")
			{
				value = text == "true" ? 1 : 0;
				return true;
			}
			return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
	}
}
