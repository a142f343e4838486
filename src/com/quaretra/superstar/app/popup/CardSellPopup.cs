/*
 * Shows a card about to be sold, with its reflection, and the sale price as a plus-prefixed,
 * comma-separated gold amount in a fixed colour.
 */
using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.resource;

namespace com.quaretra.superstar.app.popup
{
	class CardSellPopup : Popup
	{
		public class Params : Popup.Params
		{
			public CardObject.Params cardParam;
			public int price;
		}

		public CardObject Card;
		public UILabel Gold;

		protected override void OnBuild ()
		{
			Params param = (Params)ParamBuffer;

			Card.Refresh (param.cardParam);
			Card.ShowReflection ();

			Gold.text = string.Format ("+{0}", param.price.ToCommaSeparatedString ());
			Gold.color = new Color32 (246, 210, 141, 255);
		}
	}
}
