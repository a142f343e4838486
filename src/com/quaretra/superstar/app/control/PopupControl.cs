/*
 * Opens app popups whose texts come from LocaleControl by numeric ids. OpenPostBox shows a loading
 * indicator and fetches the message list. In the callback it hides the new-message mark on the
 * lobby view, updates and saves message state, and opens the list popup. That callback casts
 * SceneInstance to LobbyScene, which throws if the current scene is not a lobby. Promotion.Open
 * shows an indicator, asks for promotion status and completes the indicator when the answer comes
 * back.
 */
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.api.request;
using com.quaretra.superstar.client.api.response;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using Tapjoy;

namespace com.quaretra.superstar.app.control
{
	public static class PopupControl
	{
		/// <summary>
		/// The optional callback is passed unchanged to Popup.Open.
		/// </summary>
		public static void OpenSignup(Popup.OnResultCallback callback = null)
		{
			SignUpPopup.Params param = new SignUpPopup.Params();
			param.icon = LocaleControl.GetString(110401001);
			param.title = LocaleControl.GetString(110402001);

			Popup.Open("Popup_Sign_Up", param, callback);
		}

		public static void OpenPostBox(Popup.OnResultCallback callBack = null)
		{
			LoadingIndicator.ActiveWithSmooth();
			// The result is not checked, so the popup opens whatever the fetch returned.
			MessageControl.GetMessageList(true, (result) =>
			{
				LoadingIndicator.Complete();

				LobbyScene lobbyScene = (LobbyScene)SceneControl.SceneInstance;
				((Component)lobbyScene.MainView.BtnMessageNewMark).gameObject.SetActive(false);
				MessageControl.UpdateDisplayList();
				MessageControl.MessageListSaveForClient();
				MessageControl.IsNewMark = false;
				
				MessageListPopup.Params param = new MessageListPopup.Params();
				param.icon = LocaleControl.GetString(70401001);
				param.title = LocaleControl.GetString(70402001);
				param.emptyText = LocaleControl.GetString(70403009);
				param.notifyText = LocaleControl.GetString(70403008);
				param.receiptText = LocaleControl.GetString(70504002);
				param.daysText = LocaleControl.GetString(70403001);
				param.hoursText = LocaleControl.GetString(70403002);
				param.minutesText = LocaleControl.GetString(70403003);
				param.secondsText = LocaleControl.GetString(70403004);
				param.expiredText = LocaleControl.GetString(70403007);

				Popup.Open("Popup_Message_List",param, callBack);
			});
		}
		
		public static class Promotion
		{
			public static void Open()
			{
				short languageCode = LocaleControl.LanguageCode;
				
				Device deviceType = VersionControl.TargetDevice;

				LoadingIndicator.Active();
				PromotionControl.GetStatus((result) =>
				{
					// The indicator is completed before the result is examined, so it closes for
					// every result.
					LoadingIndicator.Complete();

					if (result == PromotionControl.GET_STATUS_RESULT.Ok)
					{

					}
					else if (result == PromotionControl.GET_STATUS_RESULT.Except)
					{

					}
				});
			}
		}
	}
}
