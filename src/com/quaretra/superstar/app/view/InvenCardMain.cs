/*
 * Shows the main panel for one inventory card: its birthday and debut details, the equip and
 * unequip buttons, and an enhancement button. The enhancement button's enabled state, colour,
 * label and animation depend on whether the card is an R card and whether it is at max level.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;

namespace com.quaretra.superstar.app.view
{
	public class InvenCardMain : View
	{
		public class Params
		{
			public string birthdayText;
			public string debutText;
			public string debutAlbumText;
			
			public bool isRCard;
			public bool isMaxLevel;
			public bool isEquip;
			
			public string maxLevelText;
			public string ratingupText;
			public string upgradeText;
			public string powerupText;
		}
		
		public UICache BirthdayBase;
		public UILabel BirthdayHeader;
		public UILabel BirthdayText;
		public UICache DebutBase;
		public UILabel DebutHeader;
		public UILabel DebutText;
		public UICache DebutAlbumBase;
		public UILabel DebutAlbumHeader;
		public UILabel DebutAlbumText;
		public CommonButton BtnEquip;
		public CommonButton BtnUnequip;
		public CommonButton BtnIntensify;
		
		public void Init( string birthdayHeaderText, string bebutHeaderText, string debutAlbumHeaderText, string equipText, string unequipText )
		{
			BirthdayHeader.text = birthdayHeaderText;
			DebutHeader.text = bebutHeaderText;
			DebutAlbumHeader.text = debutAlbumHeaderText;
			
			BtnEquip.Text = equipText;
			BtnUnequip.Text = unequipText;
		}
		
		public void Refresh( Params p )
		{
			BirthdayText.text = p.birthdayText;
			DebutText.text = p.debutText;
			DebutAlbumText.text = p.debutAlbumText;
			
			// An R card at max level gets a disabled button labelled with maxLevelText. Below max
			// it shows ratingupText. Both cases use the animated R palette.
			if (p.isRCard)
			{
				BtnIntensify.IsEnable = !p.isMaxLevel;
				
				BtnIntensify.Box.sprite.color = new Color32((byte)117, (byte)0, (byte)207, (byte)255);
				BtnIntensify.Text = p.isMaxLevel ? p.maxLevelText : p.ratingupText;
				
				BtnIntensify.IsActiveAnim = true;
			}
			else
			{
				// Non-R cards always keep the button enabled. At max level it switches colour and
				// shows upgradeText; otherwise it shows powerupText.
				BtnIntensify.IsEnable = true;
				
				BtnIntensify.Box.sprite.color = p.isMaxLevel ? new Color32((byte)0, (byte)226, (byte)133, (byte)255) : new Color32((byte)236, (byte)5, (byte)147, (byte)255);
				BtnIntensify.Text = p.isMaxLevel ? p.upgradeText : p.powerupText;
				
				BtnIntensify.IsActiveAnim = false;
			}
			
			// Exactly one of the equip and unequip buttons is active at a time.
			BtnEquip.gameObject.SetActive( !p.isEquip );
			BtnUnequip.gameObject.SetActive( p.isEquip );
		}
	}
}
