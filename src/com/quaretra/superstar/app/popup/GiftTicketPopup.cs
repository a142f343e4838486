/*
 * Shows a ticket gift card. OnBuild copies the caller's profile path, nickname and ticket text
 * from Params into the face and labels.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup {
	public class GiftTicketPopup : Popup {
		public class Params : Popup.Params {
			public TexturePath profilePath;
			public string nickname;
			public string ticket;
		}

		public view.Profile Profile;
		public UILabel NickName;
		public UICache TicketBase;
		public UILabel TicketText;

		protected override void OnBuild()
		{
			Params param = (Params)ParamBuffer;

			Profile.UpdateFace( param.profilePath );
			NickName.text = param.nickname;

			TicketText.text = param.ticket;
		}
	}
}
