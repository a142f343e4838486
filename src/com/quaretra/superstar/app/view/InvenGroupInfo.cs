/*
 * Shows group information: a row of menu tabs, the group emblem and a comma-grouped cheer point
 * total. Init labels the tabs and selects the first one. RefreshMenu moves the selection, and
 * Refresh fills the emblem and point values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.view
{
	public class InvenGroupInfo : View
	{
		public class Params : System.IDisposable
		{
			public int cheerPoint;
			public WWWFile.DownloadPath emblemDownloadPath;
			
			public void Dispose()
			{
				cheerPoint = 0;
				emblemDownloadPath = null;
			}
		}
		
		[System.Serializable]
		public class Menu
		{
			public UICache Base;
			public UICache Box;
			public UILabel Text;
		}
		public List<Menu> Menus;
		public UITexture EmblemTexture;
		
		public UILabel CheerPointHeader;
		public UILabel CheerPointText;
		
		/// <summary>
		/// menusText must hold at least Menus.Count strings, because each tab reads the entry at
		/// its own index.
		/// </summary>
		public void Init( string[] menusText, string headerText )
		{
			for (int i = 0; i < Menus.Count; ++i)
			{
				Menus[i].Text.text = menusText[i];
			}
			RefreshMenu();
			
			CheerPointHeader.text = headerText;
		}
		
		/// <summary>
		/// Only the tab at index shows its box and black text; all others get white text. An index
		/// outside the list selects no tab.
		/// </summary>
		public void RefreshMenu(int index = 0)
		{
			for (int i = 0; i < Menus.Count; ++i)
			{
				if (i == index)
				{
					Menus[i].Box.gameObject.SetActive(true);
					
					Menus[i].Text.color = Color.black;
				}
				else
				{
					Menus[i].Box.gameObject.SetActive(false);
					
					Menus[i].Text.color = Color.white;
				}
			}
		}
		
		public void Refresh( Params p )
		{
			CheerPointText.text = p.cheerPoint.ToCommaSeparatedString();
			// The download path is converted to a TexturePath before it is applied to the emblem.
			EmblemTexture.SetTexture( (TexturePath)p.emblemDownloadPath );
		}
	}
}
