/*
 * Shows one shop purchase entry: the item image, a normal or capped price, an optional normal or
 * premium card pack, and a description marker. Each visibility property guards against an
 * unassigned reference, so Refresh can switch parts on and off even when a prefab lacks some of
 * them.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class ShopBuyItemObject : View
	{
		public class Params
		{
			public TexturePath itemPath;
			
			public bool isBasicItem;
			public bool isPriceMax;
			public string price;
			public string priceSymbol;
			
			public bool isCardPack;
			public bool isNormal;
			public bool isReflection;
			public int packIndex;
			
			public bool isDescription;
			
			public bool isFirstPurchase;
		}
		
		public UITexture Box;
		
		public UICache PriceBase;
		public UILabel Price;
		public UILabel BasicItemPrice;
		
		public UILabel priceSymbol;
		
		public UICache PriceMaxBase;
		public UILabel PriceMax;
		
		public CardPackObject NormalPack;
		public CardPackObject PremiumPack;
		
		public UICache DescriptionBase;
		
		/// <summary>
		/// Each of these getters returns false when its object is missing. Each setter does nothing
		/// in that case.
		/// </summary>
		public bool BoxVisible
		{
			get { return (Box && Box.gameObject)? Box.gameObject.activeSelf: false; }
			set { if (Box && Box.gameObject) Box.gameObject.SetActive(value); }
		}
		public bool PriceVisible
		{
			get { return (PriceBase && PriceBase.gameObject)? PriceBase.gameObject.activeSelf: false; }
			set { if (PriceBase && PriceBase.gameObject) PriceBase.gameObject.SetActive(value); }
		}
		public bool PriceMaxVisible
		{
			get { return (PriceMaxBase && PriceMaxBase.gameObject)? PriceMaxBase.gameObject.activeSelf: false; }
			set { if (PriceMaxBase && PriceMaxBase.gameObject) PriceMaxBase.gameObject.SetActive(value); }
		}
		public bool NormalPackVisible
		{
			get { return (NormalPack && NormalPack.gameObject)? NormalPack.gameObject.activeSelf: false; }
			set { if (NormalPack && NormalPack.gameObject) NormalPack.gameObject.SetActive(value); }
		}
		public bool PremiumPackVisible
		{
			get { return (PremiumPack && PremiumPack.gameObject)? PremiumPack.gameObject.activeSelf: false; }
			set { if (PremiumPack && PremiumPack.gameObject) PremiumPack.gameObject.SetActive(value); }
		}
			
		public void Refresh(Params p)
		{
			// The texture loads only while the box is visible, and Refresh never changes the box's
			// visibility.
			if (BoxVisible) Box.SetTexture(p.itemPath);
			
			PriceVisible = false;
			PriceMaxVisible = false;
			// Both price areas start hidden. An empty or null price leaves both hidden.
			if (!string.IsNullOrEmpty(p.price))
			{
				if (!p.isPriceMax)
				{
					PriceVisible = true;
					// Reading the property back after setting it skips the block when PriceBase is
					// missing.
					if (PriceVisible)
					{
						Price.gameObject.SetActive(false);
						BasicItemPrice.gameObject.SetActive(false);
						priceSymbol.gameObject.SetActive(false);
						// Basic items and other items use separate price labels, and only one of
						// the two is shown.
						if (p.isBasicItem)
						{
							BasicItemPrice.gameObject.SetActive(true);
							BasicItemPrice.text = p.price;
						}
						else
						{
							Price.gameObject.SetActive(true);
							Price.text = p.price;
						}
						// The symbol label stays hidden when the symbol is an empty string.
						if (p.priceSymbol != string.Empty)
						{
							priceSymbol.gameObject.SetActive(true);
							priceSymbol.text = p.priceSymbol;
						}
					}
				}
				else
				{
					// A capped price uses its own area and text instead of the normal price
					// labels.
					PriceMaxVisible = true;
					if (PriceMaxVisible)
					{
						PriceMax.text = p.price;
					}
				}
			}
			
			NormalPackVisible = false;
			PremiumPackVisible = false;
			// Both packs start hidden. A card pack then shows the normal pack or the premium pack,
			// never both, and passes in its index and reflection flag.
			if (p.isCardPack)
			{
				if (p.isNormal)
				{
					NormalPackVisible = true;
					if (NormalPackVisible)
					{
						NormalPack.Refresh(p.packIndex, p.isReflection);
					}
				}
				else
				{
					PremiumPackVisible = true;
					if (PremiumPack)
					{
						PremiumPack.Refresh(p.packIndex, p.isReflection);
					}
				}
			}
			
			DescriptionBase.gameObject.SetActive(p.isDescription);
		}
	}
}
