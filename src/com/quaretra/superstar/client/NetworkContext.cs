using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client {
	/// <summary>
	/// Network-side names. LANGUAGE_TYPE values equal the language codes (model.type.Language) that
	/// LocaleControl.LanguageCode holds.
	/// </summary>
	public static class NetworkContext {
		public enum LANGUAGE_TYPE {
			KOREAN = Language.koKR,
		}
	}
}
