/*
 * Shop entry for recommended items, with an optional stock count, a time-limit banner and a
 * sold-out state. OnRefresh first restores the enabled, fully opaque layout and then applies the
 * flags, with sold-out last so it overrides the rest. RefreshRemainingTime only rewrites the
 * time-limit text.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class RecommendShopItemObject : ShopItemObject
	{
		public class Params : ShopItemObject.Params
		{
			public bool isCount = false;
			public string count = null;
			public bool isSoldout = false;
			public bool isTimeLimit = false;
			public string timeLimitHeader = null;
			public bool isTimeLimitEmpty = false;
			public string timeLimitEmpty = null;
			public bool isLevelLimit = false;
			public string levelLimit = null;
		}

		public UICache SoldoutBase = null;
		public UICache TimeLimitBase = null;
		public UILabel TimeLimitHeader = null;
		public UILabel TimeLimit = null;
		public UICache TimeLimitEmptyBase = null;
		public UILabel TimeLimitEmpty = null;
		public UICache CountBase = null;
		public UILabel Count = null;
		public UICache DescriptionBase = null;

		#region protected base function
		protected override void OnRefresh()
		{
			RecommendShopItemObject.Params p = (RecommendShopItemObject.Params)this.ParamsBuffer;

			// Every element the sold-out branch touches is reset here, since the same object can
			// be refreshed from sold out back to available.
			this.IsEnable = true;
			this.Box.texture.alpha = 1f;
			this.Box.gameObject.SetActive( true );
			this.Price.alpha = 1f;
			this.Price.gameObject.SetActive( true );

			this.SoldoutBase.gameObject.SetActive( false );
			this.TimeLimitBase.gameObject.SetActive( false );
			this.TimeLimitEmptyBase.gameObject.SetActive( false );
			this.CountBase.gameObject.SetActive( false );

			if( p.isCount )
			{
				this.CountBase.gameObject.SetActive( true );
				this.Count.text = p.count;
			}

			this.TimeLimit.gameObject.SetActive( true );
			this.TimeLimitHeader.alpha = 1f;

			if( p.isTimeLimit )
			{
				this.TimeLimitBase.gameObject.SetActive( true );
				this.TimeLimitHeader.text = p.timeLimitHeader;
			}

			this.DescriptionBase.gameObject.SetActive( true );

			// Sold out disables the item, dims the box, price and time header to 0.6 alpha, and
			// hides the description, count and remaining time while showing the sold-out marker.
			if( p.isSoldout )
			{
				this.IsEnable = false;
				this.Box.texture.alpha = 0.6f;
				this.Price.alpha = 0.6f;
				this.TimeLimitHeader.alpha = 0.6f;
				this.SoldoutBase.gameObject.SetActive( true );
				this.DescriptionBase.gameObject.SetActive( false );
				this.CountBase.gameObject.SetActive( false );
				this.TimeLimit.gameObject.SetActive( false );
			}
		}
		#endregion

		#region public ui
		public void RefreshRemainingTime( string text )
		{
			// Only the text changes; visibility comes from OnRefresh.
			this.TimeLimit.text = text;
		}
		#endregion
	}
}
