/*
 * Shop entry that shows either the normal price area or a capped-price area with its own text,
 * chosen on each refresh from the stored parameters.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class PriceShopItemObject : ShopItemObject
	{
		public class Params : ShopItemObject.Params
		{
			public bool isPriceMax = false;
			public string priceMax = null;
		}

		public UICache PriceBase = null;
		public UICache PriceMaxBase = null;
		public UILabel PriceMax = null;

		#region protected base function
		protected override void OnRefresh()
		{
			PriceShopItemObject.Params p = (PriceShopItemObject.Params)this.ParamsBuffer;
			// Both areas are hidden first so exactly one is visible afterwards; priceMax is only
			// written in the capped case.
			this.PriceBase.gameObject.SetActive( false );
			this.PriceMaxBase.gameObject.SetActive( false );
			if( !p.isPriceMax )
			{
				this.PriceBase.gameObject.SetActive( true );
			}
			else
			{
				this.PriceMaxBase.gameObject.SetActive( true );
				this.PriceMax.text = p.priceMax;
			}
		}
		#endregion
	}
}
