using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// A record banner of the loading screen (the world record or the player's own): header,
	/// profile, nickname, emblem, leader card and score.
	/// </summary>
	public class IngameLoadingRecord : View
	{
		public class Params
		{
			public string header;
			public Color headerColor;
			public TexturePath profilePath;
			public Color profileTierColor;
			public string nickname;
			public Color nicknameColor;
			public TexturePath emblemPath;
			public CardObject.Params cardParams;
			/// <summary>True when score is a number (number font), false for a text.</summary>
			public bool isNumberScore;
			public string score;
			public Color scoreColor;
		}

		public UILabel Header;
		public UITexture Profile;
		public UISprite ProfileTier;
		public UILabel Nickname;
		public UITexture Emblem;
		public CardObject Card;
		public UILabel ScoreNumber;
		public UILabel ScoreText;

		public void Refresh(Params p)
		{
			Header.text = p.header;
			Header.color = p.headerColor;
			UIWidgetExtension.SetTexture(Profile, p.profilePath);
			ProfileTier.color = p.profileTierColor;
			Nickname.text = p.nickname;
			Nickname.color = p.nicknameColor;
			UIWidgetExtension.SetTexture(Emblem, p.emblemPath);
			Card.Refresh(p.cardParams);

			ScoreNumber.gameObject.SetActive(p.isNumberScore);
			ScoreText.gameObject.SetActive(!p.isNumberScore);
			UILabel score = p.isNumberScore ? ScoreNumber : ScoreText;
			score.text = p.score;
			score.color = p.scoreColor;
		}
	}
}
