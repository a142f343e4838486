/*
 * Shows the result of an attendance check inside the attendance screen. OnBuild hides both reward
 * rows and then sets a message by POPTYPE. For the last-week case without a reward, it lays out
 * that day's reward items in a centered row, with plus signs between them. On close, only the
 * Received type asks AttendanceSystemControl for attendance info. The answer goes back to the
 * AttendancePopup that opened it: a receive animation on Ok, or its error handling on any other
 * result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.view;


namespace com.quaretra.superstar.app.popup
{
	public class AttendanceRewardPopup : Popup
	{
		/// <summary>
		/// The reward loop indexes RewardList up to 5 and the plus loop indexes PlusList up to 4,
		/// so both arrays must hold at least that many entries; rewards past the fifth are never
		/// laid out.
		/// </summary>
		private const int maxNumReward = 5;
		private const int maxNumPlus = 4;
		public class Params : Popup.Params
		{
			public POPTYPE popType;		
			/// <summary>
			/// Day index handed to AttendancePopup.CalculateThisDay for the reward row, and back to
			/// the parent's PlayReceiveAnimation on close.
			/// </summary>
			public int index;
			public AttendancePopup attendancePopup;

		}

		public enum POPTYPE
		{
			Received = 0 , 					// 오늘의 보상을 이미 받음
			ContinuingReceived = 1,			// 연속출석을 이미 받아서 1000 다이아는 이미 받지 못함
			RepleNoItem = 2 , 				// 지난 주 출석 : 보상 없음
			RepleOnItem = 3 , 				// 지난 주 출석 : 보상 있음
	
		}

		/// <summary>
		/// Center and spacing of the reward row: for count items, item i sits at center.x -
		/// 76*(count-1) + 152*i, so three items land at x = -152, 0 and 152.
		/// </summary>
		readonly Vector3 posListCenter = new Vector3(0, 0, -50 );
		readonly float gapListUnit = 152;

		#region mono behaviour
		public UILabel Message2;
		public UnityEngine.Transform RewardBox;
		public CalendarObject[] RewardList;
		public UnityEngine.Transform RewardPlusBox;
		public UISprite[] PlusList;

		#endregion
		#region method
		protected override void OnBuild()
		{
			base.OnBuild();
			Initialize();
			Refresh();
		}

		void Initialize()
		{
			RewardBox.gameObject.SetActive( false );
			RewardPlusBox.gameObject.SetActive( false );
		}

		protected override void OnClose()
		{
			// Only the Received type does work here; every other type closes without any request.
			Params p = (Params)ParamBuffer;

			if( p.popType == POPTYPE.Received )
			{
				AttendanceSystemControl.GetAttendanceInfo( delegate( AttendanceSystemControl.CHECK_ATTENDANCE_RESULT result, List<ProvideControl.Data> list ) 
				{
				        switch (result)
				        {
				            case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
							{
								p.attendancePopup.PlayReceiveAnimation(p.index );
							}
				                break;
				            default:
								{
									// Any result other than Ok goes to the parent's
									// DealWithRequestError instead of playing the receive
									// animation.
									p.attendancePopup.DealWithRequestError( result );
								}
				                break;
				        }


				    }  );   // 보상 요청하지 않음.

			}
		}




		#region refresh

		void Refresh()
		{
			Params p = (Params)ParamBuffer;

			// 결과따라 메시지
			switch( p.popType )
			{
				// Both already-received types share one message and show no reward row, because
				// Initialize left both boxes hidden.
				case POPTYPE.Received:
				case POPTYPE.ContinuingReceived:
					Message2.text = LocaleControl.GetString( (int)ALC.ATP_023_INFO_0001);
					break;

				case POPTYPE.RepleNoItem:
					Message2.text = LocaleControl.GetString( (int)ALC.ATP_023_INFO_0003);
					// Only this case builds the reward row; the day from CalculateThisDay is
					// 1-based, since InitializeReward subtracts one.
					InitializeReward( AttendancePopup.CalculateThisDay( p.index ) );
					break;

				case POPTYPE.RepleOnItem:
					Message2.text = LocaleControl.GetString( (int)ALC.ATP_023_INFO_0002);
					break;
			}
		}

		// 받을 보상이 선물인 경우
		void InitializeReward( int day )
		{
			// Day must be 1 to DisplayList.Count. Both boxes are switched on first, and the switch
			// then hides RewardBox for plain, card and card-pack icons while the plus box stays
			// on; other icon types leave both on with their previous contents.
			AttendanceSystemControl.AttendanceItem item = AttendanceSystemControl.DisplayList[ day - 1 ];
			RewardBox.gameObject.SetActive( true );
			RewardPlusBox.gameObject.SetActive( true );

			// 보상이 선물 인가
			switch( item.Data.HeaderIconType )
			{
				case IconType.NORMAL:
				case IconType.CARD:
				case IconType.CARD_PACK:
					{
						RewardBox.gameObject.SetActive( false );
					}
					break;
					
				case IconType.GIFT_BOX:
				case IconType.BIRTH_DAY:
					{
						RewardBox.gameObject.SetActive( true );
						int count = item.Data.Item.Count;

						for ( int i = 0; i < maxNumReward; i++ )
						{
							// Every slot is reset with Initialize, but only the first count slots
							// are activated, filled and repositioned.
							RewardList[ i ].Initialize();
							
							if ( i < count )
							{
								RewardList[ i ].gameObject.SetActive( true );
								
								CalendarObject.Params instance = new CalendarObject.Params();
								instance.state = CalendarObject.UnitState.VisibleOnlyRwd;
								instance.mask = CalendarObject.MaskState.NoneAddon;
								instance.item = new PackageItem(
									item.Data.Item[ i ].IconType,
									item.Data.Item[ i ].Icon,
									item.Data.Item[ i ].Quantity );
								instance.birthDay = AttendancePopup.DefaultBirthDay;

								RewardList[ i ].RewardBox.transform.localScale = Vector3.one;
								RewardList[ i ].Reset( instance, i );
								// 위치
								RewardList[ i ].transform.localPosition = new Vector3( posListCenter.x - (gapListUnit * 0.5f * ( count - 1 ) ) + (gapListUnit * i ) , posListCenter.y , posListCenter.z );
							}
					
						}


						// Plus signs sit between rewards: with count 3, plusCount is 2 and the
						// signs land at x = -76 and 76, halfway between items at -152, 0 and 152.
						// A single reward gives plusCount 0, hiding every sign.
						int plusCount = count - 1;
						for( int j = 0; j < maxNumPlus; j++ )
						{
							if ( j < plusCount )
							{
								PlusList[ j ].gameObject.SetActive( true );
								PlusList[ j ].transform.localPosition = new Vector3( posListCenter.x - (gapListUnit * 0.5f * ( plusCount - 1 ) ) + (gapListUnit * j ) , posListCenter.y , posListCenter.z );
							}
							else
							{
								PlusList[ j ].gameObject.SetActive( false );
							}
						}

					}
					break;

				default:
					break;
			}
			
		}
		#endregion


		#region action

		// 출석부 보상 아이템 받기
		void OnReceivedReward( GameObject go )
		{
			// Reward-button handler; it only closes the popup.
			Close();
		}
		#endregion
		#endregion
			/// <summary>
			/// Maps three request failures to warning notices that share one button label; any
			/// other result shows nothing.
			/// </summary>
			public void DealWithRequestError( AttendanceSystemControl.CHECK_ATTENDANCE_RESULT result )
			{
				switch (result)
				{
					case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.NotEnoughDiamond:
						{
							NoticeErrorResult( (int)ALC.ATP_033_INFO_0011, (int)ALC.ATP_034_BTN_0002);
						}
						break;
					case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.AlreadyTakeReward:
						{
							NoticeErrorResult( (int)ALC.ATP_033_INFO_0012, (int)ALC.ATP_034_BTN_0002);
						}
						break;
					case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Except:
						{
							NoticeErrorResult(  0, (int)ALC.ATP_034_BTN_0002);
						}
						break;
					default:
						break;
				}
			}

			/// <summary>
			/// Builds a one-button warning notice from locale indices; when the notice returns, the
			/// optional callback runs first and then this popup closes as well.
			/// </summary>
			private void NoticeErrorResult( int messageIndex, int btnIndex, System.Action callback = null )
			{
				Popup.Params p = new Popup.Params();
				p.icon = LocaleControl.GetString((int)ALC.ICO_WARNING );
				p.title = LocaleControl.GetString((int)(ALC.TIT_WARNING));
				p.message = LocaleControl.GetString(messageIndex);
				p.btnOkText = LocaleControl.GetString( btnIndex );

				Popup.Open("Popup_Notice_1Btn"
					, p
					, (Popup pop, Popup.Result r) =>
				{
					if( callback != null )
						callback();

					Close();
				}
				);
					
			}
	}

}
