/*
 * Shop entry for a card pack that shows either the normal or the premium pack widget, refreshed
 * from the parameters the base class stored.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class CardShopItemObject : ShopItemObject
	{
		public class Params : ShopItemObject.Params
		{
			public bool isNormal = false;
			public bool isReflection = false;
		    public int packIndex = 0;
		}

		public CardPackObject NormalPack = null;
		public CardPackObject PremiumPack = null;

		#region protected base function
		protected override void OnRefresh()
		{
			// ParamsBuffer must hold a CardShopItemObject.Params, otherwise this cast throws.
			CardShopItemObject.Params p = (CardShopItemObject.Params)this.ParamsBuffer;
			// Both packs are hidden first so exactly one ends up visible.
			this.NormalPack.gameObject.SetActive( false );
			this.PremiumPack.gameObject.SetActive( false );
			if( p.isNormal )
			{
				this.NormalPack.gameObject.SetActive( true );
				this.NormalPack.Refresh( p.packIndex, p.isReflection );
			}
			else
			{
				this.PremiumPack.gameObject.SetActive( true );
				this.PremiumPack.Refresh( p.packIndex, p.isReflection );
			}
		}
		#endregion
	}
}
