using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Text by id: the row of the locale table (LocaleData, one value per language, indexed by the
	/// language code) from the asset storage, else from the built-in table the game ships for the
	/// screens before and without the asset download. An id with no text gives "".
	/// </summary>
	public static class LocaleControl
	{
		const string PATH_BUILTIN = "Data/locale";

		static short? LanguageCode_;
		static Dictionary<int, string[]> BuiltIn;

		/// <summary>
		/// The language in use (client.model.type.Language; 0 is the first); until set, the build's.
		/// </summary>
		public static short LanguageCode
		{
			get { return LanguageCode_ ?? (short)VersionControl.BuildLanguage; }
			set { LanguageCode_ = value; }
		}

		public static LanguageData LanguageData
		{
			get { return Storage<short, LanguageData>.IsOpened ? Storage<short, LanguageData>.Find(LanguageCode) : null; }
		}

		/// <summary>
		/// (Re)reads the built-in table: a JSON array of locale rows ({"code", "value"}) under
		/// Resources.
		/// </summary>
		public static void Open()
		{
			BuiltIn = new Dictionary<int, string[]>();
			TextAsset asset = Resources.Load<TextAsset>(PATH_BUILTIN);
			if (null == asset)
				return;
			foreach (LocaleData row in JsonConvert.DeserializeObject<List<LocaleData>>(asset.text))
				BuiltIn[row.code32] = row.value;
		}

		public static string GetString(int id)
		{
			return GetStringWantlang(id, LanguageCode);
		}

		public static string GetStringWantlang(int id, short lang)
		{
			string[] values = null;
			LocaleData row = Storage<int, LocaleData>.IsOpened ? Storage<int, LocaleData>.Find(id) : null;
			if (null != row)
			{
				values = row.value;
			}
			else
			{
				if (null == BuiltIn)
					Open();
				BuiltIn.TryGetValue(id, out values);
			}
			if (null == values || lang < 0 || values.Length <= lang)
				return string.Empty;
			return values[lang] ?? string.Empty;
		}

		/// <summary>
		/// A numeric text is taken as a text id; any other text is returned as it is.
		/// </summary>
		public static string TryParseString(string text)
		{
			int id;
			return int.TryParse(text, out id) ? GetString(id) : text;
		}
	}
}
