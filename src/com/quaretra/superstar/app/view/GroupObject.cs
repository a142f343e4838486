/*
 * Shows one group: its name, member cards, grade, theme and summary labels. Refresh fills the
 * cards first, then sets the grade and theme panels, then lays the card slots out by member count,
 * and finally places the summary labels. Init sets the fixed header and empty-state texts once,
 * and Refresh can then run any number of times. GetSharedParam hands out a single reusable Params
 * object, so every caller gets the same instance.
 */
using UnityEngine;
using com.quaretra.superstar.app.model;
using com.quaretra.wire;

namespace com.quaretra.superstar.app.view
{
	public class GroupObject : View, IWaitable
	{
		/// <summary>
		/// Input for Refresh. Dispose resets every field so the object can be reused by
		/// GetSharedParam.
		/// </summary>
		public class Params : System.IDisposable
		{
			public string name;
			
			public int memberCount;
			public int summaryCount;
			public System.Collections.Generic.FastArray<CardObject.Params> cardParams;
			
			public int gradeValue;
			public string gradeText;
			
			public int themeLevel;
			public TexturePath themePath;
			public string themeText;
			
			public System.Collections.Generic.FastArray<string> summary;
			
			public Params()
			{
			}
			
			public void Dispose()
			{
				name = null;
				
				memberCount = 0;
				summaryCount = 0;
				cardParams = null;
				
				gradeValue = 0;
				gradeText = null;
				
				themeLevel = 0;
				// themePath is reset to a new default TexturePath value, not to null.
				themePath = new TexturePath();
				themeText = null;
				
				summary = null;
			}
		}
		
		public UILabel GroupName;
		
		public Vector3 CardItemInterval = new Vector3( 85.0f, -116.0f, -20.0f );
		public UICache[] CardBaseList;
		public CardObject[] CardObjectList;
		
		public Vector3 SummaryInterval = new Vector3( 95.0f, 0.0f, -500.0f );
		public UILabel[] Summary;
		
		public UILabel GradeHeader;
		public UICache GradeImage;
		public UILabel GradeEmpty;
		public UICache GradeBar;
		
		public UICache GradeIcon;
		public UILabel GradeText;
		
		public UILabel ThemeHeader;
		public UICache ThemeLevel;
		public UITexture ThemeImage;
		public UILabel ThemeEmpty;
		public UICache ThemeBar;
		
		public UICache ThemeIcon;
		public UILabel ThemeText;
		
		/// <summary>
		/// Lazily created and then reused for every GetSharedParam call.
		/// </summary>
		Params SharedParam_;
		/// <summary>
		/// Every call after the first clears the existing instance through Dispose and returns it
		/// again, so data filled in by an earlier caller is wiped.
		/// </summary>
		public Params GetSharedParam()
		{
			if (SharedParam_ == null) return SharedParam_ = new Params();
			
			SharedParam_.Dispose();
			return SharedParam_;
		}
		
		void Awake()
		{
			AddViews( "card", CardObjectList
			);
		}
		
		public void Init( string gradeEmpty, string gradeHeader, string themeEmpty, string themeHeader )
		{
			GradeEmpty.text = gradeEmpty;
			GradeHeader.text = gradeHeader;
			
			ThemeEmpty.text = themeEmpty;
			ThemeHeader.text = themeHeader;
		}
		/// <summary>
		/// CardObjectList and p.cardParams must each hold at least memberCount entries, because the
		/// loop indexes both up to that count.
		/// </summary>
		public void Refresh( Params p )
		{
			GroupName.text = p.name;
			for (int i = 0; i < p.memberCount; ++i)
			{
				CardObjectList[i].Refresh(p.cardParams[i]);
			}
			
			UpdateGrade( p.gradeValue, p.gradeText );
			UpdateTheme( p.themeLevel, p.themePath, p.themeText );
			AllocateCards( p.memberCount, p.summaryCount );
			AllocateSummary( p.summary );
		}
		
		/// <summary>
		/// A gradeValue of -1 means no grade, which shows only the empty label and clears the text.
		/// Any other value picks the sprite named "grade_" plus the number, for example "grade_3".
		/// </summary>
		void UpdateGrade( int gradeValue, string gradeText )
		{
			GradeBar.gameObject.SetActive(false);
			
			GradeEmpty.gameObject.SetActive(false);
			
			GradeImage.gameObject.SetActive(false);
			
			if (gradeValue != -1)
			{
				GradeBar.gameObject.SetActive(true);
				
				GradeImage.gameObject.SetActive(true);
				GradeImage.sprite.spriteName = "grade_" + gradeValue.ToString();
				
				GradeText.text = gradeText;
			}
			else
			{
				GradeEmpty.gameObject.SetActive(true);
				
				GradeText.text = null;
			}
		}
		/// <summary>
		/// Only a positive level shows the image, level badge and bar. Zero or a negative level
		/// shows the empty label instead.
		/// </summary>
		void UpdateTheme( int themeLevel, TexturePath themePath, string themeText )
		{
			ThemeImage.gameObject.SetActive(false);
			
			ThemeEmpty.gameObject.SetActive(false);
			
			ThemeLevel.gameObject.SetActive(false);
			ThemeBar.gameObject.SetActive(false);
			
			if (0 < themeLevel)
			{
				ThemeImage.gameObject.SetActive(true);
				
				ThemeLevel.gameObject.SetActive(true);
				ThemeBar.gameObject.SetActive(true);
				
				ThemeImage.SetTexture(themePath);
				ThemeLevel.label.text = "Lv " + themeLevel.ToString();
				ThemeText.text = themeText;
			}
			else
			{
				ThemeEmpty.gameObject.SetActive(true);
			}
		}
		/// <summary>
		/// Places every card slot and shows only the first memberCount of them. listDivideInto is
		/// the size of a row, rounded up from half the count: 12 gives 6, and 11 also gives 6.
		/// </summary>
		void AllocateCards( int memberCount, int summaryCount )
		{
			int listDivideInto = (memberCount >> 1) + (memberCount % 2);
			int listDivideIntoHalf = listDivideInto >> 1;
			float cardItemHalfWidth = CardItemInterval.x / 2.0f;
			
			for (int i = 0; i < CardBaseList.Length; ++i)
			{
				float cardPosX = 0.0f;
				float cardPosY = 0.0f;
				
				// Counts outside 3 to 12 leave the slots at the origin. In the two-row cases, rows
				// are offset so that each row is centred.
				switch (memberCount)
				{
				case 12:
					// With the default x of 85 and 12 members, i=0 gives 0-255+42.5=-212.5 and i=5
					// gives 212.5. i=6 starts row two at y=-116.
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf) + cardItemHalfWidth;
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 11:
					// For 11 members, the shorter second row of 5 is shifted by a full 85, so i=6
					// gives -170 and i=10 gives 170.
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf) + ((i < listDivideInto) ? cardItemHalfWidth : CardItemInterval.x);
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 10:
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf);
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 9:
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf) + ((i < listDivideInto) ? 0.0f : cardItemHalfWidth);
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 8:
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf) + cardItemHalfWidth;
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 7:
					cardPosX = (i % listDivideInto) * CardItemInterval.x - (CardItemInterval.x * listDivideIntoHalf) + ((i < listDivideInto) ? cardItemHalfWidth : CardItemInterval.x);
					cardPosY = (i / listDivideInto) * CardItemInterval.y;
					break;
				case 6:
					// For 6 members, listDivideInto is 3, so x runs from 0-255+42.5=-212.5 up to
					// 212.5 on a single row at y=-50.
					cardPosX = i * CardItemInterval.x - (CardItemInterval.x * listDivideInto) + cardItemHalfWidth;
					cardPosY = -50.0f;
					break;
				case 5:
					cardPosX = i * CardItemInterval.x - (CardItemInterval.x * listDivideInto) + CardItemInterval.x;
					cardPosY = -50.0f;
					break;
				case 4:
					if (0 < summaryCount)
					{
						// For 4 members with summaries, the left pair moves 16 further left and
						// the right pair 16 further right. Without summaries x would be -127.5,
						// -42.5, 42.5 and 127.5.
						cardPosX = i * CardItemInterval.x - (CardItemInterval.x * listDivideInto) + cardItemHalfWidth + ((i < listDivideInto) ? -16 : 16);
					}
					else
					{
						cardPosX = i * CardItemInterval.x - (CardItemInterval.x * listDivideInto) + cardItemHalfWidth;
					}
					cardPosY = -50.0f;
					break;
				case 3:
					if (0 < summaryCount)
					{
						// For 3 members with summaries, the spacing widens to 95, giving x of -95,
						// 0 and 95 instead of -85, 0 and 85.
						float space = CardItemInterval.x + 10.0f;
						cardPosX = i * space - (space * listDivideInto) + space;
					}
					else
					{
						cardPosX = i * CardItemInterval.x - (CardItemInterval.x * listDivideInto) + CardItemInterval.x;
					}
					cardPosY = -50.0f;
					break;
				}
				
				// Each later slot gets a more negative z, (i+1) times -20 by default.
				CardBaseList[i].transform.localPosition = new Vector3(cardPosX, cardPosY, (i + 1) * CardItemInterval.z);
				CardBaseList[i].gameObject.SetActive((i < memberCount) ? true : false);
			}
		}
		/// <summary>
		/// The Summary array must hold at least summary.Count labels. Any count other than 2 or 3
		/// leaves every label at x=0.
		/// </summary>
		void AllocateSummary( System.Collections.Generic.FastArray<string> summary )
		{
			for (int i = 0; i < Summary.Length; ++i)
			{
				Summary[i].gameObject.SetActive( false );
			}
			
			for (int i = 0; i < summary.Count; ++i)
			{
				float cardPosX = 0.0f;
				
				switch (summary.Count)
				{
				case 3:
					// With three entries, the labels sit at -95, 0 and 95.
					cardPosX = i * SummaryInterval.x - (SummaryInterval.x);
					break;
				case 2:
					float space = SummaryInterval.x + 6.0f;
					// With two entries, space is 101, so the labels sit at -101 and 101.
					cardPosX = i * (space * 2) - (space);
					break;
				}
				
				Summary[i].gameObject.SetActive(true);
				// Keeps each label's existing z and changes only x and y.
				Summary[i].transform.localPosition = new Vector3(cardPosX, 0.0f, Summary[i].transform.localPosition.z);
				Summary[i].text = summary[i];
			}
		}
		
		/// <summary>
		/// Reports not done only while this object exists, is active and ThemeImage is disabled. A
		/// destroyed or inactive view always counts as done.
		/// </summary>
		public bool IsDone
		{
			get
			{
				if (((bool)this) && ((bool)gameObject) && gameObject.activeSelf)
				{
					if (ThemeImage.enabled == false)
					{
						return false;
					}
				}
				
				return true;
			}
		}
	}
}
