/*
 * Shows one shop item with its image, price and an optional disabled overlay. Refresh stores the
 * given params and then calls the virtual OnRefresh hook, so a subclass can extend the display by
 * reading ParamsBuffer.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class ShopItemObject : View
	{
		public class Params
		{
			public TexturePath itemPath;
			public bool isEnabled;
			
			public bool isFirstPurchase;
			public string price;
			public string priceSymbol;
			
			public Params()
			{
				// New params default to enabled and to first purchase.
				isEnabled = true;
				
				isFirstPurchase = true;
			}
		}
		
		public UICache Box;
		public UICache Effect;
		public UICache Disabled;
		public UILabel Price;
		public UILabel PriceSymbol;
		
		protected Params ParamsBuffer;
		
		public bool IsVisible
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
		/// <summary>
		/// Enabled means the Disabled overlay is hidden. With no overlay assigned, the getter
		/// reports true and the setter does nothing.
		/// </summary>
		public bool IsEnable
		{
			get { return (Disabled && Disabled.gameObject)? !Disabled.gameObject.activeSelf: true; }
			set { if (Disabled && Disabled.gameObject) Disabled.gameObject.SetActive(!value); }
		}
		
		protected virtual void OnRefresh()
		{
		}
		public void Refresh(Params p)
		{
			// Stored before anything else so that OnRefresh overrides can read the current params.
			ParamsBuffer = p;
			
			IsEnable = p.isEnabled;
			Box.texture.SetTexture(p.itemPath);
			Price.text = p.price;
			// The symbol label is optional and is filled only when assigned.
			if (PriceSymbol != null) PriceSymbol.text = p.priceSymbol;
			
			OnRefresh();
		}
	}
}
