/*
 * Drives a sort drop-down with three choices: newest, high grade and low grade. The Open methods
 * show the option list and highlight the chosen option. The Close methods hide the list and copy
 * the chosen option's label into the fixed header. IsOpened tracks which of the two states is
 * showing.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;

namespace com.quaretra.superstar.app.view
{
	public class InvenCardSort : View
	{
		/// <summary>
		/// The order of these values matters, because Refresh receives them as int 0 to 2.
		/// </summary>
		enum TYPE
		{
			Newest,
			HighGrade,
			LowGrade,
		}
		
		public UIPanel Panel;
		public UICache FixedBase;
		public UICache FixedIcon;
		public UILabel FixedText;
		public UICache OpenBase;
		public UICache GroupBase;
		public UICache GroupIcon;
		public UILabel GroupText;
		public UICache NewestBase;
		public UICache NewestBox;
		public UILabel NewestText;
		public UICache HighGradeBase;
		public UICache HighGradeBox;
		public UILabel HighGradeText;
		public UICache LowGradeBase;
		public UICache LowGradeBox;
		public UILabel LowGradeText;
		
		public bool IsOpened
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Fills all the labels and then leaves the drop-down closed. The Close variants copy these
		/// option labels, so Init must run before them.
		/// </summary>
		public void Init( string baseText, string groupText, string newestText, string highGradeText, string lowGradeText )
		{
			FixedText.text = baseText;
			GroupText.text = groupText;
			NewestText.text = newestText;
			HighGradeText.text = highGradeText;
			LowGradeText.text = lowGradeText;
			
			Close();
		}
		
		public void OpenNewest(bool isGroup)
		{
			Open();
			Refresh( isGroup, (int)TYPE.Newest );
		}
		public void OpenHighGrade(bool isGroup)
		{
			Open();
			Refresh( isGroup, (int)TYPE.HighGrade );
		}
		public void OpenLowGrade(bool isGroup)
		{
			Open();
			Refresh( isGroup, (int)TYPE.LowGrade );
		}
		
		/// <summary>
		/// In the open state, the icon replaces the fixed header text and the option list becomes
		/// visible.
		/// </summary>
		void Open()
		{
			IsOpened = true;
			
			FixedIcon.gameObject.SetActive( true );
			FixedText.gameObject.SetActive( false );
			
			OpenBase.gameObject.SetActive( true );
		}
		
		public void CloseNewest()
		{
			Close();
			
			FixedText.text = NewestText.text;
		}
		public void CloseHighGrade()
		{
			Close();
			
			FixedText.text = HighGradeText.text;
		}
		public void CloseLowGrade()
		{
			Close();
			
			FixedText.text = LowGradeText.text;
		}
		
		/// <summary>
		/// Closing reverses Open, showing the header text again and hiding the option list.
		/// </summary>
		public void Close()
		{
			IsOpened = false;
			
			FixedIcon.gameObject.SetActive( false );
			FixedText.gameObject.SetActive( true );
			
			OpenBase.gameObject.SetActive( false );
		}
		
		/// <summary>
		/// Every option box is first reset to its default colour with black text, then only the
		/// chosen one is highlighted with white text. A type outside 0 to 2 highlights nothing and
		/// leaves FixedText unchanged.
		/// </summary>
		public void Refresh(bool isGroup, int type)
		{
			// isGroup only switches the group toggle's sprite between its on and off names.
			GroupIcon.sprite.spriteName = isGroup ? "sort_button_on" : "sort_button_off";
			
			NewestBox.sprite.color = new Color32((byte)225, (byte)225, (byte)225, (byte)255);
			NewestText.color = Color.black;
			HighGradeBox.sprite.color = new Color32((byte)240, (byte)240, (byte)240, (byte)255);
			HighGradeText.color = Color.black;
			LowGradeBox.sprite.color = Color.white;
			LowGradeText.color = Color.black;
			
			switch ( (TYPE)type )
			{
			case TYPE.Newest:
				FixedText.text = NewestText.text;
				
				NewestBox.sprite.color = new Color32((byte)55, (byte)180, (byte)255, (byte)255);
				NewestText.color = Color.white;
				break;
			case TYPE.HighGrade:
				FixedText.text = HighGradeText.text;
				
				HighGradeBox.sprite.color = new Color32((byte)55, (byte)180, (byte)255, (byte)255);
				HighGradeText.color = Color.white;
				break;
			case TYPE.LowGrade:
				FixedText.text = LowGradeText.text;
				
				LowGradeBox.sprite.color = new Color32((byte)55, (byte)180, (byte)255, (byte)255);
				LowGradeText.color = Color.white;
				break;
			}
		}
	}
}
