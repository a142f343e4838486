/*
 * Checks nicknames and invitation codes and masks banned words in text, using the keyword assets
 * in storage. The keyword checks only run while both this control and that storage are open;
 * otherwise every nickname passes and text is returned unchanged.
 */
using System.Text.RegularExpressions;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.util;

namespace com.quaretra.superstar.app.control.contents {
	public static class WordFilterControl {
		private const string CLASSNAME = "WordFilterControl";

		public static string ReplacedChar = "*";
		public static bool IsOpened { get; private set; }

		public static void Open() {
			Close();
			IsOpened = true;
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
			}
		}

		public static bool IsBadNickname(string nickname) {
			if (IsOpened && Storage<short, BadNicknameData>.IsOpened) {
				foreach(var data in Storage<short, BadNicknameData>.Values) {
					// Strict keywords reject any nickname that contains them; other keywords
					// reject only an exact match.
					if (data.strict) {
						if (nickname.IndexOf(data.keyword) != -1) {
							return true;
						}
					} else if (nickname == data.keyword) {
						return true;
					}
				}
			}
			return false;
		}
		
		public static bool IsBadInvitationCode(string code) {
			// True when the code is empty or contains any character outside ASCII letters and
			// digits.
			var regEx = new Regex("^[A-Za-z0-9]+$");
			return !regEx.IsMatch(code);
		}

		public static string ToFilteredString(string text) {
			string result = text;
			if (IsOpened && Storage<short, BadNicknameData>.IsOpened) {
				foreach(var data in Storage<short, BadNicknameData>.Values) {
					// Keywords are applied in storage order to the text already masked, and each
					// is replaced by ReplacedChar repeated once per character, so a four-letter
					// keyword becomes ****.
					if (data.wordFilter) {
						if (result.Contains(data.keyword)) {
							result = DoReplace(result, data.keyword);
						}
					}
				}
			}
			return result;
		}

		private static string DoReplace(string target, string str) {
			var replacedText = string.Empty;
			for (int idx = 0, len = str.Length; idx < len; idx++) {
				replacedText += ReplacedChar;
			}
			return target.Replace(str, replacedText);
		}
	}
}
