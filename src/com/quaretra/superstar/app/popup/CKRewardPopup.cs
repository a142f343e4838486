/*
 * Displays one reward amount. All three icons are hidden, then only the icon matching type is
 * shown, its amount prefixed with a plus sign and drawn in a shared warm color, and the halo
 * animation is started.
 */
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup
{
	public class CKRewardPopup : Popup
	{
		public class Params : Popup.Params
		{
			public enum RewardTyep
			{
				CASH , 
				GOLD,
				TICKET
			}
			
			/// <summary>
			/// Selects which one of cash, gold and ticket is read; the other two amount fields are
			/// ignored.
			/// </summary>
			public RewardTyep type;
			public int cash;
			public int gold;
			public int ticket;
		}

		#region mono behaviour
		public UICache Cash;
		public UILabel CashText;

		public UICache Gold;
		public UILabel GoldText;

		public UICache Ticket;
		public UILabel TicketText;
		public UICache Halo;

		public View Particle;
		#endregion
		#region method
		protected override void OnBuild()
		{
			base.OnBuild();

			Params p = (Params)ParamBuffer;

			// Hiding all three first leaves exactly one icon visible, the one chosen by type
			// below.
			Cash.gameObject.SetActive( false );
			Gold.gameObject.SetActive( false );
			Ticket.gameObject.SetActive( false );

			if (p.type == Params.RewardTyep.CASH )
			{
				Cash.gameObject.SetActive( true );
				CashText.text = string.Format( "+{0}" , p.cash.ToCommaSeparatedString() );
				CashText.color = new Color32( 246 , 210 , 141 , 255 );
			}
			else if ( p.type == Params.RewardTyep.GOLD )
			{
				Gold.gameObject.SetActive( true );
				GoldText.text = string.Format( "+{0}" , p.gold.ToCommaSeparatedString() );
				GoldText.color = new Color32( 246 , 210 , 141 , 255 );
				
			}
			else  if ( p.type == Params.RewardTyep.TICKET  )
			{
				Ticket.gameObject.SetActive( true );
				TicketText.text = string.Format( "+{0}" , p.ticket.ToCommaSeparatedString() );
				TicketText.color = new Color32( 246 , 210 , 141 , 255 );
			}

			Halo.animation.ForcePlay( true );
			
		}

		#endregion
	}

}
