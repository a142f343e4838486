/*
 * Shows the detail panel for one inventory card. Refresh passes the sub-params to the card,
 * ability and theme child views, then sets the name labels and the equip and sell markers. Init
 * sets the fixed texts once and tolerates missing buttons.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;

namespace com.quaretra.superstar.app.view
{
	public class InvenCardInfo : View
	{
		public class Params
		{
			public CardObject.Params cardParam;
			public CardInfoAbility.Params abilityParam;
			public CardInfoTheme.Params themeParam;
			
			public int deltaScore;
			public int deltaEnergy;
			
			public string groupNameText;
			public string artistNameText;
			public string themeNameText;
			
			public bool isEquip;
			public bool isSell;
		}
		
		public CardObject Card;
		public UILabel GroupName;
		public UILabel ArtistName;
		public UILabel ThemeHeader;
		public UILabel ThemeName;
		public CardInfoAbility Ability;
		public CardInfoTheme Theme;
		public UICache EquipIcon;
		public UICache SellIcon;
		public CommonButton BtnEquip;
		public CommonButton BtnCancel;
		
		void Awake()
		{
			AddView( "card", Card );
		}
		
		public void Init( string themeHeader, string btnEquipText, string btnCancelText, string emptyText )
		{
			ThemeHeader.text = themeHeader;
			// The buttons may be left unassigned, so each label is set only when its button
			// exists.
			if (BtnEquip && BtnEquip.gameObject)
			{
				BtnEquip.Text = btnEquipText;
			}
			if (BtnCancel && BtnCancel.gameObject)
			{
				BtnCancel.Text = btnCancelText;
			}
			Theme.Init( emptyText );
		}
		public void Refresh( Params p )
		{
			Card.Refresh( p.cardParam );
			// The score and energy deltas are passed alongside the ability data.
			Ability.Refresh( p.abilityParam, p.deltaScore, p.deltaEnergy );
			Theme.Refresh( p.themeParam );
			
			GroupName.text = p.groupNameText;
			ArtistName.text = p.artistNameText;
			ThemeName.text = p.themeNameText;
			
			if (EquipIcon != null && EquipIcon.gameObject)
			{
				EquipIcon.gameObject.SetActive( p.isEquip );
			}
			if (SellIcon != null && SellIcon.gameObject)
			{
				// The sell marker shows only for a card that is for sale and not equipped, so at
				// most one of the two markers is visible.
				bool isActive = p.isSell && p.isEquip == false;
				SellIcon.gameObject.SetActive( isActive );
			}
		}
	}
}
