/*
 * Drives the user status header. UpdateProfileAll spreads a Param snapshot over name, face,
 * league, emblem and the three currency labels, each capped for display. PlayConsumeTicket chains
 * two animation clips through polling waits, writing the new ticket count between them and calling
 * back only after the second clip ends. The ticket bomb effect is created by LoadTicketBomb and
 * animated only while it exists. IsDone lets waiters hold while the emblem component is disabled.
 */
using System;
using UnityEngine;


namespace com.quaretra.superstar.app.view
{
	public class UserInfo : View, IWaitable
	{
		public enum EVENT
		{
			Profile,
			CashShop,
			GoldShop,
			TicketShop,
		}

		public class Param
		{
			public string nickname;
			public TexturePath faceTexturePath;
			public bool isMark;
			public int level;
			public float exp;
			public string expText;
			public Texture2D leagueTexture;
			public string leagueClass;
			public int rhythmPoint;
			public int diamond;
			public int headphone;
			public bool isRemaining;
			public TexturePath emblemTexturePath;
		}

		public Profile Profile;
		public UILabel NickName;
		public UITexture League;
		public UILabel LeagueText;
		public UITexture Emblem;
		public UICache RemainingTime;
		public UINumber TimeMinute;
		public UINumber TimeSecond;
		public UICache TicketBase;
		public UICache TicketMinus;
		public AnimationClip TickConsumeAnim1;
		public AnimationClip TickConsumeAnim2;
		public UILabel  Ticket;
		public UILabel  Gold;
		public UILabel  Cash;
		public GameObject Info;
		private GameObject TicketBombResource;
		private UICache TicketBomb;
		private static UserInfo Instance;


		public static void Purge()
		{
			Instance = null;
		}

		private void OnAwake()
		{
			Instance = this;

			AddView( "photo", Profile );
		}

		/// <summary>
		/// The header starts hidden on its first frame whatever the scene's saved active state is.
		/// </summary>
		private void Start() { gameObject.SetActive( false ); }

		public void UpdateProfileAll( Param p )
		{
			UpdateName( p.nickname );
			UpdateFace( p.faceTexturePath );
			UpdateLeague( p.leagueTexture, p.leagueClass );
			UpdateEmblem( p.emblemTexturePath );

			UpdateRhythmPoint( p.rhythmPoint );
			UpdateDiamond( p.diamond );
			UpdateHeadphone( p.headphone, p.isRemaining );
		}

		public void UpdateName( string name )
		{
			// A null or empty name keeps the nickname already shown.
			if( !string.IsNullOrEmpty( name ) )
				NickName.text = name;
		}

		public void UpdateFace( TexturePath path )
		{
			Profile.UpdateFace( path );
		}

		public void UpdateLeague( Texture2D texture, string text )
		{
			League.mainTexture = texture;
			League.MakePixelPerfect();
			LeagueText.text = text;
		}

		public void UpdateEmblem( TexturePath path )
		{
			Emblem.SetTexture( path, true );
		}

		public void UpdateRhythmPoint( int rhythmPoint )
		{
			// Capped at seven digits, so the label never shows more than 9,999,999.
			if( 9999999 < rhythmPoint ) rhythmPoint = 9999999;
			Gold.text = rhythmPoint.ToCommaSeparatedString();
		}

		public void UpdateDiamond( int diamond )
		{
			// Same seven-digit cap as the gold label.
			if( 9999999 < diamond ) diamond = 9999999;
			Cash.text = diamond.ToCommaSeparatedString();
		}

		public void UpdateHeadphone( int headphone, bool isRemaining )
		{
			// Ticket count is capped at four digits, 9,999.
			if( 9999 < headphone ) headphone = 9999;
			Ticket.text = headphone.ToCommaSeparatedString();
			RemainingTime.gameObject.SetActive( isRemaining );
		}

		public void UpdateTicketRemainingTime( DateTime dateTime )
		{
			// Only the minute and second fields are shown; hours are dropped, so 1:05:30 shows 5
			// minutes and 30 seconds.
			TimeMinute.Value = (uint)dateTime.Minute;
			TimeSecond.Value = (uint)dateTime.Second;
		}

		public bool IsDone
		{ get {
			// Not done only while this object is alive and active and the emblem component is
			// disabled; a destroyed or inactive header counts as done.
			if( this && this.gameObject && this.gameObject.activeSelf && !Emblem.enabled ) return false;

			return true;
		} }

		private void OnProfile( GameObject go ) { DoEvent( (int)EVENT.Profile, go ); }
		private void OnCashShop( GameObject go ) { DoEvent( (int)EVENT.CashShop, go ); }
		private void OnGoldShop( GameObject go ) { DoEvent( (int)EVENT.GoldShop, go ); }
		private void OnTicketShop( GameObject go ) { DoEvent( (int)EVENT.TicketShop, go ); }

		public delegate void ConsumeTicketCallback();

		public void LoadTicketBomb()
		{
			TicketBombResource = Resources.Load<GameObject>( "Prefabs/Scene_Game/TicketBomb" );

			TicketBomb = new UICache( ( GameObject )Instantiate( TicketBombResource ) );
			// The local scale is saved before reparenting and restored after it, because setting a
			// new parent keeps world scale and would change the prefab's own local scale.
			Vector3 temp = TicketBomb.transform.localScale;
			TicketBomb.transform.parent = TicketBase.transform;
			TicketBomb.transform.localScale = temp;
			TicketBomb.transform.localPosition = Ticket.transform.localPosition;

			// The bomb starts hidden until PlayConsumeTicket shows it.
			TicketBomb.AnimationPlayAndShow( false );
		}

		public void UnloadTicketBomb()
		{
			// Must follow LoadTicketBomb, since TicketBomb is read directly; the object is
			// destroyed only if it still exists.
			if( TicketBomb.gameObject )TicketBomb.gameObject.Destroy();

			TicketBomb = null;
			TicketBombResource = null;
		}

		public void PlayConsumeTicket( int headPhone, ConsumeTicketCallback callback )
		{
			TicketBase.ChangeAnimByClip( TickConsumeAnim1 );
			TicketBase.animation.ForcePlay( true );

			// Polls until the first clip stops, then ends this wait, writes the new count and
			// starts the second clip with the minus marker and the bomb shown.
			Wait.ActiveWithProgress( 100000000, true, delegate( Wait.Data h )
			{
				if( !TicketBase.animation.isPlaying )
				{
					Wait.Stop( h );

					Ticket.text = headPhone.ToCommaSeparatedString();

					TicketBase.ChangeAnimByClip( TickConsumeAnim2 );
					TicketBase.animation.ForcePlay( true );

					if( TicketBomb != null && TicketBomb.gameObject ) TicketBomb.AnimationPlayAndShow( true );

					TicketMinus.gameObject.SetActive( true );

					// Second poll: once the second clip ends it rewinds to the first clip, hides
					// the marker and bomb, and only then runs the callback.
					Wait.ActiveWithProgress( 100000000, true, delegate( Wait.Data h2 )
					{
						if( !TicketBase.animation.isPlaying )
						{
							TicketBase.ChangeAnimByClip( TickConsumeAnim1 );
							TicketBase.animation.ForceStop( true );

							TicketMinus.gameObject.SetActive( false );

							if( TicketBomb != null && TicketBomb.gameObject ) TicketBomb.AnimationPlayAndShow( false );

							Wait.Stop( h2 );

							if( callback != null ) callback();
						}
					} );
				}
			} );
		}

		/// <summary>
		/// Turns click handling on the Info object on or off; either component may be absent and is
		/// then skipped.
		/// </summary>
		public void InfoEnable( bool isEnable )
		{
			UIButtonMessage temp = Info.GetComponent<UIButtonMessage>();
		
			if( temp != null )
				temp.enabled = isEnable;

			UIButton e_temp = Info.GetComponent<UIButton>();
		
			if( e_temp != null )
				e_temp.enabled = isEnable;
			return;
		}
	}
}
