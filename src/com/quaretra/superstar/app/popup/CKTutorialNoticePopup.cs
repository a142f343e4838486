/*
 * Fills two content labels from the parameters and shows an extra image for some types: type 2
 * turns on sp1, type 3 turns on sp2, and type 1 or any other value leaves both hidden.
 */
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup
{
	public class CKTutorialNoticePopup : Popup
	{
		public class Params : Popup.Params
		{			
			public int type;
			public string headerText;
			public string content1Text;
			public string content2Text;

		}

		#region mono behaviour
		public UILabel content1;
		public UILabel content2;
		
		public GameObject sp1;
		public GameObject sp2;
		#endregion
		#region method
		protected override void OnBuild()
		{
			Params p = (Params)ParamBuffer;

			sp1.SetActive( false );
			sp2.SetActive( false );

			content1.text = p.content1Text;
			content2.text = p.content2Text;


			if ( p.type == 1 )
			{
				
			}
			else if ( p.type == 2 )
			{

				sp1.SetActive( true );
			}
			else if ( p.type == 3 )
			{
				sp2.SetActive( true );
			}

			
		}
		#endregion
	}
}
