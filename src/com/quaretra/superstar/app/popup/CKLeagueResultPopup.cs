/*
 * Shows a league result: the player's face, nickname and ordinal rank, a promote or degrade
 * animation with matching color and arrow direction, and the current, promoted and degraded
 * trophies. OnBuild disables the OK button and locks the back button. Update then polls the league
 * animation each frame and releases both once it stops, so the player cannot leave before the
 * animation finishes.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup
{
	public class CKLeagueResultPopup : Popup
	{
		public class Params : Popup.Params
		{
			public enum STATE
			{
				PROMOTE,
				DEGRADE
			}

			public TexturePath profilePath;
			public bool 			isMark;
			public string 			nickname;
			public long 			rank;
			public STATE 			State;

			public short leagureClass;
			
			public Texture2D currentPath;
			public string currentText;
			public Texture2D promotePath;
			public string promoteText;
			public Texture2D degradePath;
			public string degradeText;
		}

		#region mono behaviour
		public Profile Profile;
		public UILabel NickName;
		public UILabel Number;

		public UICache	League;
		public UICache Arrow;

		public AnimationClip LeaguePromote;

		public AnimationClip LeagueDegrade;

		public UITexture CurrentTrophy;
		public UILabel	CurrentText;

		public UITexture PromoteTrophy;
		public UILabel	PromoteText;

		public UITexture DegradeTrophy;
		public UILabel	DegradeText;

		public UICache Halo;

		public UICache Particle;

		#endregion
		#region method
		protected override void OnBuild()
		{
			Params p = (Params)ParamBuffer;

			Profile.UpdateFace( p.profilePath );
			NickName.text = p.nickname;
			// Ranks 1, 2 and 3 get st, nd and rd; every other rank gets th, so 4 becomes "4th".
			switch (p.rank)
			{
			case 1L:
				Number.text = string.Format( "{0}st" , p.rank );
				break;
			case 2L:
				Number.text = string.Format( "{0}nd" , p.rank );
				break;
			case 3L:
				Number.text = string.Format( "{0}rd" , p.rank );
				break;
				
			default:
				Number.text = string.Format( "{0}th" , p.rank );
				break;
			}

			if ( p.State == Params.STATE.PROMOTE )
			{
				League.ChangeAnimByClip( LeaguePromote );
				League.animation.ForcePlay( true );

				Number.color = new Color32( 236 , 5 , 147, 255 );
				Arrow.sprite.color  = new Color32( 236 , 5 , 147, 255 );
			}
			else if ( p.State == Params.STATE.DEGRADE )
			{
				League.ChangeAnimByClip( LeagueDegrade );
				League.animation.ForcePlay( true );

				Number.color = new Color32( 0 , 183 , 238 , 255 );
				Arrow.sprite.color  = new Color32( 0 , 183 , 238 , 255 );
				// Degrade reuses the arrow sprite turned 180 degrees about z so it points the
				// other way, and hides the halo and particle effects that promote keeps.
				Arrow.transform.Rotate( new Vector3( 0 , 0 , 180 ) );
				Halo.gameObject.SetActive( false );
				Particle.gameObject.SetActive( false );
				
			}

			CurrentTrophy.mainTexture = p.currentPath;
			CurrentText.text = p.currentText;

			PromoteTrophy.mainTexture = p.promotePath;
			PromoteText.text = p.promoteText;

			DegradeTrophy.mainTexture = p.degradePath;
			DegradeText.text = p.degradeText;

			// IsUpdating and backBtnLock are set together so that Update knows there is a lock to
			// release.
			BtnOkAsCommon.IsEnable = false;

			ParamBuffer.backBtnLock = IsUpdating = true;
		}

		/// <summary>
		/// True from OnBuild until the first frame in which League's animation is no longer
		/// playing; while false, Update does nothing.
		/// </summary>
		bool IsUpdating = false;
		void Update()
		{
			if ( IsUpdating )
			{
				if ( !League.animation.isPlaying )
				{
					ParamBuffer.backBtnLock = IsUpdating = false;
				
					BtnOkAsCommon.IsEnable = true;
				}
			}
		}


		#endregion
	}

}
