/*
 * Fills a detail popup from the Ranking passed in its Params: the ranking's name goes to the
 * nickname label, and its artist code selects the profile face.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup
{
	public class ChattingDetailPopup : Popup
	{
        public class Params:Popup.Params
        {
            public control.contents.model.Ranking ranking;
        }

		public UILabel NicknameLabel;
		public view.Profile Profile;

		protected override void OnBuild()
		{
			Params parameter = (Params)ParamBuffer;

			NicknameLabel.text = parameter.ranking.Name;
			Profile.UpdateFace(ViewControl.ToProfilePath(parameter.ranking.ProfileArtistCode));
		}
	}
}
