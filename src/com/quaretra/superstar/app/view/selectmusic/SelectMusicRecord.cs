/*
 * Shows the world best record and the player's own record for a song. ShowLoadingWorldRecord hides
 * the world entry and starts a spinner that Update rotates each frame, until UpdateWorldRecord
 * shows the entry again and hides the spinner. GetSharedParam hands out one reused Param, cleared
 * on each call, so a caller must finish with it before asking again. Each record shows either a
 * numeric score label or a no-record label, chosen by isNumberScore.
 */
using System;
using UnityEngine;


namespace com.quaretra.superstar.app.view.selectmusic
{
	public class SelectMusicRecord : View
	{
		public class Param : IDisposable
		{
			public string nickname;
			public bool isNumberScore;
			public string score;
			public TexturePath facePath;
			public bool isMark;
			public bool btnEnabled;

			public Param() { }

			public void Dispose()
			{
				nickname = null;
				score = null;
				facePath = default( TexturePath );
				isMark = false;
				btnEnabled = false;
			}
		}

		public UIButton Button;
		public UICache WorldBase;
		public Profile WorldProfile;
		public UILabel WorldNickName;
		public UILabel WorldNumberScore;
		public UILabel WorldNoRecordScore;
		public UICache WorldRecordLoading;
		private float WorldRecordLoadingAngle;
		public UICache MyBase;
		public Profile MyProfile;
		public UILabel MyNickName;
		public UILabel MyNumberScore;
		public UILabel MyNoRecordScore;
		public float WorldRecordLoadingSpeed = 10f;

		private void Awake()
		{
			// The spinner starts hidden, so Update does nothing until ShowLoadingWorldRecord runs.
			WorldRecordLoading.gameObject.SetActive( false );
			AddView( "rank", WorldProfile );
			AddView( "rank", MyProfile );
		}

		public void ShowLoadingWorldRecord()
		{
			WorldBase.gameObject.SetActive( false );
			WorldRecordLoading.gameObject.SetActive( true );
			var rotation = Quaternion.identity;
			rotation.eulerAngles = new Vector3( 0, 0, 0 );
			WorldRecordLoading.transform.localRotation = rotation;
			// Resets the angle so each load starts the spin from zero.
			WorldRecordLoadingAngle = 0;
		}

		private void Update()
		{
			if( WorldRecordLoading.gameObject.activeSelf )
			{
				// Turns by WorldRecordLoadingSpeed degrees per frame and wraps below zero: 0 - 10
				// becomes 350.
				WorldRecordLoadingAngle -= WorldRecordLoadingSpeed;
				if( WorldRecordLoadingAngle < 0 ) WorldRecordLoadingAngle += 360;

				var rotation = Quaternion.identity;
				rotation.eulerAngles = new Vector3( 0, 0, WorldRecordLoadingAngle );
				WorldRecordLoading.transform.localRotation = rotation;
			}
		}


		/// <summary>
		/// Returns the same instance each time after clearing it, so data from an earlier call
		/// never leaks into a new one.
		/// </summary>
		public Param GetSharedParam()
		{
			if( SharedParam_ == null )
				return ( SharedParam_ = new Param() );
			SharedParam_.Dispose();
			return SharedParam_;
		}
		Param SharedParam_;


		public void UpdateWorldRecord( Param p )
		{
			WorldBase.gameObject.SetActive( true );
			WorldRecordLoading.gameObject.SetActive( false );

			WorldProfile.UpdateFace( p.facePath );
			// The world entry uses one yellow tint for tier, name and score, while UpdateMyRecord
			// uses a white tier and leaves label colors as they are.
			WorldProfile.UpdateTier( new Color32( 0xFF, 0xF1, 0x00, 0xFF ) );
			WorldNickName.text = p.nickname;
			WorldNickName.color = new Color32( 0xFF, 0xF1, 0x00, 0xFF );

			// Both score labels are hidden first, so only the branch below leaves one visible.
			WorldNumberScore.gameObject.SetActive( false );
			WorldNoRecordScore.gameObject.SetActive( false );

			if( p.isNumberScore )
			{
				WorldNumberScore.gameObject.SetActive( true );
				WorldNumberScore.text = p.score;
				WorldNumberScore.color = new Color32( 0xFF, 0xF1, 0x00, 0xFF );
			}
			else
			{
				WorldNoRecordScore.gameObject.SetActive( true );
				WorldNoRecordScore.text = p.score;
				WorldNoRecordScore.color = new Color32( 0xFF, 0xF1, 0x00, 0xFF );
			}
		}

		public void UpdateMyRecord( Param p )
		{
			MyProfile.UpdateFace( p.facePath );
			MyProfile.UpdateTier( Color.white );
			MyNickName.text = p.nickname;

			MyNumberScore.gameObject.SetActive( false );
			MyNoRecordScore.gameObject.SetActive( false );

			if( p.isNumberScore )
			{
				MyNumberScore.gameObject.SetActive( true );
				MyNumberScore.text = p.score;
			}
			else
			{
				MyNoRecordScore.gameObject.SetActive( true );
				MyNoRecordScore.text = p.score;
			}
		}
	}
}
