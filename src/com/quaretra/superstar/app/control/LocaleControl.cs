using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Text by id: the row of the locale table (LocaleData, one value per language, indexed by the
	/// language code) from the asset storage, else the built-in text the game ships (one for every
	/// language) for the screens before and without the asset download. An id with no text gives "".
	/// </summary>
	public static class LocaleControl
	{
		const string PATH_BUILTIN = "Data/locale";

		static short? LanguageCode_;
		static Dictionary<int, string> BuiltIn;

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
		/// (Re)reads the built-in table under Resources: a JSON object of id to text.
		/// </summary>
		public static void Open()
		{
			TextAsset asset = Resources.Load<TextAsset>(PATH_BUILTIN);
			BuiltIn = null == asset ? new Dictionary<int, string>() : JsonConvert.DeserializeObject<Dictionary<int, string>>(asset.text);
		}

		public static string GetString(int id)
		{
			return GetStringWantlang(id, LanguageCode);
		}

		public static string GetStringWantlang(int id, short lang)
		{
			LocaleData row = Storage<int, LocaleData>.IsOpened ? Storage<int, LocaleData>.Find(id) : null;
			string text;
			if (null != row)
				text = (null != row.value && 0 <= lang && lang < row.value.Length) ? row.value[lang] : null;
			else
			{
				if (null == BuiltIn)
					Open();
				BuiltIn.TryGetValue(id, out text);
			}
			return text ?? string.Empty;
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
