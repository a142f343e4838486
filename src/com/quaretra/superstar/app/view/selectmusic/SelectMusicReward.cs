/*
 * Shows one reward entry. Refresh picks the sprite for the reward type and fills the header, bar
 * and body labels. An entry with isReceipt set is shown fully opaque with its bar; any other is
 * dimmed to half alpha with the bar hidden. GetSharedParam returns one reused Params, cleared
 * before each reuse.
 */
using System;
using UnityEngine;


namespace com.quaretra.superstar.app.view.selectmusic
{
	public class SelectMusicReward : View
	{
		public enum TYPE
		{
			Cash,
			Gold,
			Ticket,
			Normal_Cardpack_5,
			Normal_Cardpack_10,
			Normal_Cardpack_30,
			Premium_Cardpack_5,
			Premium_Cardpack_10,
			Premium_Cardpack_30,
		}

		public class Params : IDisposable
		{
			public TYPE type;
			public string[] headersText;
			public string barText;
			public string text;
			public bool isSelected;
			public bool isReceipt;

			public Params() { }

			public void Dispose()
			{
				// Clears the object for reuse, with type set back to Cash, the first value.
				type = TYPE.Cash;
				headersText = null;
				barText = null;
				text = null;
				isReceipt = false;
			}
		}

		public UILabel[] Headers;
		public UICache Reward;
		public UILabel Text;
		public UICache BarBase;
		public UILabel BarText;

		private Params SharedParam_;

		public Params GetSharedParam()
{
			if( SharedParam_ == null )
				return ( SharedParam_ = new Params() );
			SharedParam_.Dispose();
			return SharedParam_;
		}

		public void Refresh( Params p )
		{
			switch( p.type )
			{
			case TYPE.Cash:					Reward.sprite.spriteName = "reward_cash";					break;
			case TYPE.Gold:					Reward.sprite.spriteName = "reward_gold";					break;
			case TYPE.Ticket:				Reward.sprite.spriteName = "reward_ticket";					break;
			case TYPE.Normal_Cardpack_5:	Reward.sprite.spriteName = "reward_normal_cardpack_5";		break;
			case TYPE.Normal_Cardpack_10:	Reward.sprite.spriteName = "reward_normal_cardpack_10";		break;
			case TYPE.Normal_Cardpack_30:	Reward.sprite.spriteName = "reward_normal_cardpack_30";		break;
			case TYPE.Premium_Cardpack_5:	Reward.sprite.spriteName = "reward_premium_cardpack_5";		break;
			case TYPE.Premium_Cardpack_10:	Reward.sprite.spriteName = "reward_premium_cardpack_10";	break;
			case TYPE.Premium_Cardpack_30:	Reward.sprite.spriteName = "reward_premium_cardpack_30";	break;
			}
			// headersText must have at least as many entries as Headers, or the indexing throws.
			for( int i = 0; i < Headers.Length; i++ )
				Headers[ i ].text = p.headersText[ i ];
			BarText.text = p.barText;
			Text.text = p.text;

			if( p.isReceipt ) {
				for( int i = 0; i < Headers.Length; i++ )
				Headers[ i ].alpha = 1f;
				Reward.sprite.alpha = 1f;
				Text.alpha = 1f;
				BarBase.gameObject.SetActive( true );
			}
			else {
				for( int i = 0; i < Headers.Length; i++ )
				Headers[ i ].alpha = 0.5f;
				Reward.sprite.alpha = 0.5f;
				Text.alpha = 0.5f;
				BarBase.gameObject.SetActive( false );
			}

		}
	}
}
