/*
 * Shows one enhancement material slot in one of three states: a placed card with score and energy,
 * an empty open slot, or a greyed-out slot for a max-level card.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;

namespace com.quaretra.superstar.app.view
{
	public class MaterialObject : View
	{
		public class Params
		{
			public CardObject.Params cardParam;
			
			public bool isRCard;
			public bool isMaxLevel;
			
			public int score;
			public int energy;
		}
		
		public UICache EmptySprite;
		public UICache EmptyEffect;
		public UICache Slot;
		
		public UICache ScoreBase;
		public UILabel ScoreText;
		public UICache EnergyBase;
		public UILabel EnergyText;
		
		public CardObject Card;
		
		void Awake()
		{
			AddView( "card", Card );
		}
		
		/// <summary>
		/// Every optional part is hidden and the sprite colour is reset first, so the branches
		/// below only turn on what their state needs.
		/// </summary>
		public void Refresh( Params p )
		{
			Card.gameObject.SetActive(false);
			Slot.gameObject.SetActive(false);
			EmptyEffect.gameObject.SetActive(false);
			ScoreBase.gameObject.SetActive(false);
			EnergyBase.gameObject.SetActive(false);
			EmptySprite.sprite.color = Color.white;
			
			if (p.cardParam != null)
			{
				Card.gameObject.SetActive(true);
				ScoreBase.gameObject.SetActive(true);
				EnergyBase.gameObject.SetActive(true);
				
				Card.Refresh(p.cardParam);
				
				ScoreText.text = p.score.ToString();
				EnergyText.text = p.energy.ToString();
			}
			else if (p.isMaxLevel == false)
			{
				Slot.gameObject.SetActive(true);
				
				if (p.isRCard==true)
				{
					EmptyEffect.gameObject.SetActive(true);
				}
			}
			else
			{
				// With no card at max level, the empty sprite is greyed and nothing else is shown.
				EmptySprite.sprite.color = new Color32(120,120,120,255);
			}
		}
	}
}
