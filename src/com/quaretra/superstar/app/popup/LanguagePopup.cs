/*
 * Lets the player pick English or Korean. Each pick recolours the two options and previews the
 * description in that language. Confirming sets the locale locally when the player is not logged
 * in; otherwise it asks the server, then notifies language observers, stores the locale, runs the
 * caller's changeAction and closes.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup {
	public class LanguagePopup : Popup {
		public class Params : Popup.Params {
	    	public System.Action changeAction;
	    }
		
		public UIPanel MainPanel;
		
		public UICache LanguageBase;
		
		public UICache EnglishBase;
		public UIDynamicSprite EnglishSelectedBox;
		public UILabel EnglishLabel;

		public UICache KoreanBase;
		public UIDynamicSprite KoreanSelectedBox;
		public UILabel KoreanLabel;

		short PrevLocale;
		short SelectLocale;
		bool bFirst = false;

		protected override void OnBuild()
		{
			base.OnBuild();

			PrevLocale = SelectLocale = control.LocaleControl.LanguageCode;

			// With no account or no available login, the first Refresh highlights nothing,
			// disables OK and hides X, so a language must be chosen before confirming.
			if (false == control.LoginControl.IsAccountExists || false == control.LoginControl.IsLoginAvailable)
				bFirst = true;

			Refresh( SelectLocale );
		}

		private void Refresh(short locale) {
			SelectLocale = locale;

			// Both options are reset to a transparent box and grey label before the selected one
			// is highlighted.
			EnglishSelectedBox.color = new Color32(0, 0, 0, 0);
			KoreanSelectedBox.color = new Color32(0, 0, 0, 0);
			KoreanLabel.color = new Color32(120, 120, 120, 255);
			EnglishLabel.color = new Color32(120, 120, 120, 255);

			if (bFirst)
			{
				bFirst = false;
				BtnOkAsCommon.IsEnable = false;
				BtnXVisible = false;
			} else {
				switch((client.model.type.Language)locale) {
					case client.model.type.Language.enUS:
						EnglishSelectedBox.color = new Color32(55, 180, 255, 255);
						EnglishLabel.color = Color.white;
						break;
					case client.model.type.Language.koKR:
						KoreanSelectedBox.color = new Color32(55, 180, 255, 255);
						KoreanLabel.color = Color.white;
						break;
				}

				// Uses the selected locale rather than the current one, so the text previews the
				// language before it is applied.
				string tmp = control.LocaleControl.GetStringWantlang((int)StringTable.ID.POPUP_LANGUAGE_SETTING_DESCRIPTION, locale);
				MessageText = tmp;
				BtnOkAsCommon.IsEnable = true;
			}
		}
		
		private void OnSelect(GameObject go)
		{
			if(go.name.Equals(EnglishBase.gameObject.name))
			{
				SoundFx.Play( control.AssetControl.SOUND_SELECT );
				Refresh((short)client.model.type.Language.enUS);
			} else if(go.name.Equals(KoreanBase.gameObject.name))
			{
				SoundFx.Play( control.AssetControl.SOUND_SELECT );
				Refresh((short)client.model.type.Language.koKR);
			}
		}
		
		/// <summary>
		/// Checked in order: the X button returns true untouched, a logged-out player gets the
		/// locale set locally, a changed locale goes to the server, and an unchanged one returns
		/// true. Close runs after any server result, but only Ok updates LanguageCode and runs
		/// changeAction.
		/// </summary>
		protected override bool OnClickOverride(GameObject go) {
			if (go == BtnXBase.gameObject) {
				return true;
			} else if (false == control.LoginControl.IsLogined) {
				control.LocaleControl.LanguageCode = SelectLocale;
				Close();
			} else if (false == PrevLocale.Equals( SelectLocale )) {
				Hide();
				view.LoadingIndicator.Active();
				control.contents.UserControl.ChangeLanguage(SelectLocale, delegate(control.contents.UserControl.CHANGE_LANGUAGE_RESULT result) {
					view.LoadingIndicator.Complete();
					switch (result)
					{
	        			case  control.contents.UserControl.CHANGE_LANGUAGE_RESULT.Ok:
							control.based.ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.Language, null);

							control.LocaleControl.LanguageCode = SelectLocale;
		
							System.Action callback = ((Params)ParamBuffer).changeAction;
							if ( null != callback ) {
								callback();
							}
							break;
					}

					Close();
				});
			} else {
				return true;
			}

			return false;
		}
	}
}
