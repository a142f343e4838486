/*
 * A song list slot that shows one of three children: a folding header, a reward row or a music
 * entry. Refresh hides all three, then shows and refreshes the one chosen by type 0, 1 or 2; any
 * other type leaves the slot empty. The param matching the chosen type must be set.
 */
using System;
using UnityEngine;


namespace com.quaretra.superstar.app.view.selectmusic
{
	public class SelectMusicSlot : View
	{
		public class Params : IDisposable
		{
			public int type;
			public MusicFoldingOpen.Params headerParam;
			public MusicFoldingClose.Params rewardParam;
			public SelectMusicObject.Params musicParam;

			public Params() { }

			public void Dispose()
			{
				type = 0;
				headerParam = null;
				rewardParam = null;
				musicParam = null;
			}
		}

		public MusicFoldingOpen Header;
		public MusicFoldingClose Reward;
		public SelectMusicObject Music;

		private void Awake()
		{
			AddView( "music", Header );
			AddView( "music", Reward );
			AddView( "music", Music );
		}

		public Params GetSharedParam()
{
			if( SharedParam_ == null )
				return ( SharedParam_ = new Params() );
			SharedParam_.Dispose();
			return SharedParam_;
		}
		/// <summary>
		/// Reused across calls; GetSharedParam clears it before handing it out.
		/// </summary>
		Params SharedParam_;

		public void Refresh( Params p )
		{
			Header.gameObject.SetActive( false );
			Music.gameObject.SetActive( false );
			Reward.gameObject.SetActive( false );

			switch( p.type )
			{
			case 0:
				Header.gameObject.SetActive( true );
				Header.Refresh( p.headerParam );
				break;
			case 1:
				Reward.gameObject.SetActive( true );
				Reward.Refresh( p.rewardParam );
				break;
			case 2:
				Music.gameObject.SetActive( true );
				Music.Refresh( p.musicParam );
				break;
			}
		}
		
	}
}
