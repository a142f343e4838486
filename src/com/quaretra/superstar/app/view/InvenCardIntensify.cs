/*
 * Shows the enhancement panel: material card slots, a try button with its price, and a
 * success-probability line. Refresh styles the try button and probability text by card kind, by
 * whether the card is at max level and by whether the chance is low.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;

namespace com.quaretra.superstar.app.view
{
	public class InvenCardIntensify : View
	{
		public class Params
		{
			public System.Collections.Generic.FastArray<MaterialObject.Params> materialCardParam;
			
			public bool isRCard;
			public bool isMaxLevel;
			
			public string probabilityHeaderText;
			public string probabilityText;
			
			public bool isLow;
			
			public int totalPrice;
		}
		
		public UILabel Header;
		public UICache CardListBase;
		public MaterialObject[] CardList;
		public CommonButton BtnRecommand;
		public PriceButton BtnTry;
		public UICache ProbabilityBase;
		public UILabel ProbabilityHeader;
		public UILabel ProbabilityText;
		
		public void Init( string headerText, string btnRecommandText, string btnTryText )
		{
			Header.text = headerText;
			BtnRecommand.Text = btnRecommandText;
			BtnTry.Text = btnTryText;
		}
		public void Refresh( Params p )
		{
			// p.materialCardParam must hold at least as many entries as CardList, because every
			// slot is refreshed.
			for (int i = 0; i < (int)CardList.Length; ++i)
			{
				CardList[i].Refresh( p.materialCardParam[i] );
			}
			
			// R cards use their own button palette with the animation on, and take the header text
			// unchanged.
			if (p.isRCard)
			{
				BtnTry.Box.sprite.color = new Color32((byte)117, (byte)0, (byte)207, (byte)255);
				BtnTry.IsActiveAnim = true;
				
				BtnTry.PriceBox.sprite.color = new Color32((byte)98, (byte)2, (byte)173, (byte)255);
				
				ProbabilityHeader.text = p.probabilityHeaderText;
				// A low chance switches the probability text to the second colour, in both the R
				// and non-R branches.
				if (p.isLow == false)
				{
					ProbabilityText.color = new Color32((byte)0, (byte)216, (byte)255, (byte)255);
				}
				else
				{
					ProbabilityText.color = new Color32((byte)255, (byte)0, (byte)6, (byte)255);
				}
			}
			else
			{
				// A non-R card at max level uses a third button palette and always the first
				// probability colour, whatever isLow says.
				if (p.isMaxLevel == false)
				{
					BtnTry.Box.sprite.color = new Color32((byte)236, (byte)5, (byte)147, (byte)255);
					
					BtnTry.PriceBox.sprite.color = new Color32((byte)184, (byte)7, (byte)110, (byte)255);
					
					if (p.isLow == false)
					{
						ProbabilityText.color = new Color32((byte)0, (byte)216, (byte)255, (byte)255);
					}
					else
					{
						ProbabilityText.color = new Color32((byte)255, (byte)0, (byte)6, (byte)255);
					}
				}
				else
				{
					BtnTry.Box.sprite.color = new Color32((byte)0, (byte)226, (byte)113, (byte)255);
					
					BtnTry.PriceBox.sprite.color = new Color32((byte)0, (byte)180, (byte)94, (byte)255);
					
					ProbabilityText.color = new Color32((byte)0, (byte)216, (byte)255, (byte)255);
				}
				
				BtnTry.IsActiveAnim = false;
				// Non-R cards get the header text with a trailing space appended.
				ProbabilityHeader.text = string.Format( "{0} ", p.probabilityHeaderText );
			}
			
			// The price is shown with comma grouping, so 12000 shows as 12,000.
			BtnTry.PriceLabel.text = p.totalPrice.ToCommaSeparatedString();
			ProbabilityText.text = p.probabilityText;
		}
	}
}
