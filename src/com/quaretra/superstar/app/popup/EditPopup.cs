/*
 * Lets the player change their nickname and profile star from one popup. The nickname path is a
 * chain of popups. This popup hides, an input popup checks the text locally, and the server
 * validates the name. A confirm popup then shows it, and the change is paid for with a free change
 * count or with diamonds; a rejected name reopens the input prefilled. The profile path goes
 * through the static OpenSelectStarPopup, which applies the chosen star through OnSelectStar
 * before the caller's callbacks run. Refresh redraws the name and face from UserControl after a
 * successful change.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup {
	public class EditPopup : Popup {
		/// <summary>
		/// Caller-supplied captions for the two edit buttons; Refresh copies them onto BtnNameLabel
		/// and BtnProfileLabel.
		/// </summary>
		public class Params : Popup.Params {
			public string btnNameText;
			public string btnProfileText;
		}

		public UICache NameBase;
		public UILabel NameLabel;

		public UICache ProfileBase;
		public view.Profile Profile;

		public UILabel BtnNameLabel;
		public UILabel BtnProfileLabel;

		protected override void OnBuild()
		{
			Refresh();
		}

		/// <summary>
		/// Reads the nickname and profile artist code from UserControl on each call, so calling it
		/// after a successful change is enough to show the new values.
		/// </summary>
		private void Refresh()
		{
			Params param = (Params)ParamBuffer;

			NameLabel.text = control.contents.UserControl.Nickname;

			Profile.UpdateFace( ViewControl.ToProfilePath( control.contents.UserControl.ProfileArtistCode ) );

			BtnNameLabel.text = param.btnNameText;
			BtnProfileLabel.text = param.btnProfileText;
		}

		private void OnNameClick(GameObject go)
		{
			SoundFx.Play(control.AssetControl.SOUND_SELECT);
			// Prefills the input with the current nickname and auto-clear on; retries after a
			// rejected name pass the rejected name with auto-clear off instead.
			OpenNamePopup(control.contents.UserControl.Nickname, true);
		}
		private void OpenNamePopup(string firstName, bool isAutoClear) {
			// Hidden before the input popup opens; cancelling calls Show, and ChangeNickName shows
			// it again after a successful change.
			Hide();

			InputPopup inputPop = Popup.Get("Popup_Input_2Btn") as InputPopup;
			// The verify label is found by path inside the input popup and cleared, and OK starts
			// disabled, so nothing can be submitted until the label callback below accepts the
			// text.
			UILabel verify = inputPop.transform.Find("input/text_verify").GetComponent<UILabel>();
			verify.text = string.Empty;
			inputPop.BtnOkAsCommon.IsEnable = false;

			InputPopup.Params param = new InputPopup.Params();
			param.icon = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_ICON );
			param.title = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_TITLE );
			param.message = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_DESCRIPTION );
			param.useVerify = true;
			// A positive NicknameChanger count picks the free OK caption, otherwise the diamond
			// caption; OpenConfirmPopup and PurchaseNickName branch on the same test.
			if (0 < control.contents.UserControl.NicknameChanger)
				param.btnOkText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_OK );
			else
				param.btnOkText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_OK_DIAMOND );
			param.btnCancelText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CANCLE );
			param.isAutoTextClear = new bool[] { isAutoClear };
			param.inputDefault = new string[] { firstName };
			// Given to the input as its OnUpdateLabel callback; each call re-checks Input[0].text
			// in order: empty clears the tip, then length against LoginControl's min and max via
			// IsValidLengthEx, then any space. For example "ab cd" with a valid length shows the
			// space tip, while a length failure is reported before any space. Only text passing
			// all three enables OK.
			param.updateLabelCallback = new UIInput.OnUpdateLabel[] {
				delegate(UILabel lb) {
	    			int nickMin = control.LoginControl.NicknameMinLength;
	    			int nickMax = control.LoginControl.NicknameMaxLength;
	    			if (string.IsNullOrEmpty(inputPop.Input[0].text)) {
	    				verify.text = string.Empty;
	    				inputPop.BtnOkAsCommon.IsEnable = false;
	    			} else if (false == MUtilString.IsValidLengthEx(inputPop.Input[0].text, nickMin, nickMax)) {
						verify.text = control.LocaleControl.GetString((int)StringTable.ID.COMMON_NICKNAME_TIP_NOT_VALID_LEN_1);
						inputPop.BtnOkAsCommon.IsEnable = false;
	    			} else if (inputPop.Input[0].text.Contains(" ")) {
	    				verify.text = control.LocaleControl.GetString((int)StringTable.ID.COMMON_NICKNAME_TIP_HAS_SPACE);
	    				inputPop.BtnOkAsCommon.IsEnable = false;
	    			} else {
	    				verify.text = string.Empty;
	    				inputPop.BtnOkAsCommon.IsEnable = true;
	    			}
	    		},
			};
			inputPop.Open(param, delegate(Popup pop, Result btn) {
				if (btn.isOk) {
					string changedName = inputPop.Input[0].text;
					// The local checks only cover length and spaces; duplicate and bad names are
					// decided by the server in ValidateNickName.
					ValidateNickName( changedName );
				} else {
					this.Show();
				}
			});
		}
		private void ValidateNickName(string name) {
			// The loading indicator is completed inside the callback before any branch, so every
			// result clears it, including unexpected ones.
			view.LoadingIndicator.Active();
			control.contents.UserControl.ValidNickname( name, delegate(control.contents.UserControl.VALID_NICKNNAME_RESULT result) {
				view.LoadingIndicator.Complete();
				switch (result)
				{
					case  control.contents.UserControl.VALID_NICKNNAME_RESULT.Ok:
						OpenConfirmPopup( name );
						break;
					case  control.contents.UserControl.VALID_NICKNNAME_RESULT.Duplicated:
					case  control.contents.UserControl.VALID_NICKNNAME_RESULT.BadNickname:
						// Duplicated and BadNickname share one action, handed to the matching
						// notice popup, which reopens OpenNamePopup with the rejected name and
						// auto-clear off.
						System.Action callback = delegate() {
							OpenNamePopup(name, false);
						};
						switch(result)
						{
						case  control.contents.UserControl.VALID_NICKNNAME_RESULT.Duplicated:
							ViewControl.OpenChangeNicknameDuplicatedPopup( name, callback );
							break;
						case  control.contents.UserControl.VALID_NICKNNAME_RESULT.BadNickname:
							ViewControl.OpenChangeNicknameBadPopup( callback );
							break;
						}
						break;
					// Any other result goes to ApiExceptControl.Except, and this popup is not
					// shown again on this path.
					default:
						control.ApiExceptControl.Except();
						break;
				}
			});
		}
	
		private void OpenConfirmPopup(string name)
		{
			// messageList holds three lines with the chosen name between the top and bottom
			// descriptions, matching the three-message notice template opened below.
			Popup.Params param = new Params();
			param.icon = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_ICON );
			param.title = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_TITLE );
			param.messageList = new string[] {
				control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_TOP_DESCRIPTION ),
				name,
				control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_BOTTOM_DESCRIPTION ),
			};
			if (0 < control.contents.UserControl.NicknameChanger)
				param.btnOkText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_OK );
			else
				param.btnOkText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_OK_DIAMOND );
			param.btnCancelText = control.LocaleControl.GetString( (int)StringTable.ID.POPUP_NICKNAME_CONFIRM_CANCLE );
			Popup.Open( "Popup_Notice_2Btn_3Msg", param, delegate(Popup popup, Result btn) {
				if (btn.isOk) {
					PurchaseNickName(name);
				} else {
					this.Show();
				}
			});
		}
		/// <summary>
		/// With a free change count left, the name changes directly. Otherwise the diamond balance
		/// must be at least NicknameChangeDiamondCost; a cost of 100 with exactly 100 diamonds
		/// still proceeds. A shortfall opens the cash shortage popup, then the cash shop, whose
		/// callback shows this popup again without keeping the chosen name.
		/// </summary>
		private void PurchaseNickName(string name)
		{
			if (0 < control.contents.UserControl.NicknameChanger) {
				ChangeNickName(name);
			} else {
				if (control.contents.UserControl.NicknameChangeDiamondCost <= control.contents.UserControl.Diamond) {
					ChangeNickName(name);
				} else {
					ViewControl.OpenCashShortagePopup( delegate() {
						ViewControl.OpenShop( ShopPopup.TYPE.Cash, delegate() {
							this.Show();
						});
					});
				}
			}
		}
		private void ChangeNickName(string name)
		{
			// ChangeNickname can still return Duplicated or BadNickname after validation passed,
			// so it repeats ValidateNickName's retry handling. On Ok it refreshes the labels
			// before showing this popup.
			view.LoadingIndicator.Active();
			control.contents.UserControl.ChangeNickname( name, delegate(control.contents.UserControl.CHANGE_NICKNNAME_RESULT result) {
				view.LoadingIndicator.Complete();

				switch (result)
				{
					case control.contents.UserControl.CHANGE_NICKNNAME_RESULT.Ok:
						Refresh();
						Show();
						break;
					case control.contents.UserControl.CHANGE_NICKNNAME_RESULT.Duplicated:
					case control.contents.UserControl.CHANGE_NICKNNAME_RESULT.BadNickname:
						System.Action callback = delegate() {
							OpenNamePopup(name, false);
						};
						switch ( result ) {
						case control.contents.UserControl.CHANGE_NICKNNAME_RESULT.Duplicated:
							ViewControl.OpenChangeNicknameDuplicatedPopup( name, callback );
							break;
						case control.contents.UserControl.CHANGE_NICKNNAME_RESULT.BadNickname:
							ViewControl.OpenChangeNicknameBadPopup( callback );
							break;
						}
						break;
					default:
						control.ApiExceptControl.Except();
						break;
				}
			});
		}
		
		private void OnProfileClick(GameObject go)
		{
			// Hidden before the star picker opens. The select callback shows it again and
			// refreshes only when a star came back, since null means the picker was cancelled.
			Hide();
	
			SoundFx.Play(control.AssetControl.SOUND_SELECT);
			OpenSelectStarPopup( true, delegate(control.contents.ArtistControl.Data sel) {
				if (null != sel) {
					this.Refresh();
				}

				this.Show();
			} );
		}

		/// <summary>
		/// Receives the newly applied artist, or null when the picker is cancelled.
		/// </summary>
		public delegate void OnSelectPhoto(control.contents.ArtistControl.Data selected);

		/// <summary>
		/// Static, so it opens the star picker without an EditPopup instance. isCancellable picks
		/// the template, locks the back button when false and enables the restore item when true.
		/// selectCallback and callback run on cancel; after a confirmed pick they run only once
		/// ChangeProfileArtist returns Ok.
		/// </summary>
		public static void OpenSelectStarPopup(bool isCancellable, OnSelectPhoto selectCallback = null, Popup.OnResultCallback callback = null)
		{
			SelectPopup.Params param = new SelectPopup.Params();
			param.icon = control.LocaleControl.GetString( (int)StringTable.ID.Popup_Select_Star_ICON );
			param.title = control.LocaleControl.GetString( (int)StringTable.ID.Popup_Select_Star_TITLE );
			param.message = control.LocaleControl.GetString( (int)StringTable.ID.Popup_Select_Star_DESCRIPTION );
			param.btnOkText = control.LocaleControl.GetString( (int)StringTable.ID.Popup_Select_Star_OK );
			param.btnCancelText = control.LocaleControl.GetString( (int)StringTable.ID.Popup_Select_Star_CANCLE );
			// The X button stays hidden until the tutorial is completed.
			if (false == control.contents.TutorialControl.IsCompleted) {
				param.useBtnX = false;
			} else {
				param.useBtnX = true;
			}
			if (false == isCancellable)
				param.backBtnLock = true;
	
			// artistDataList and items are filled together, only from artists with a profile
			// image. An index into the picker's items therefore also indexes artistDataList, which
			// the create and OK callbacks rely on.
			List<control.contents.ArtistControl.Data> artistDataList = new List<control.contents.ArtistControl.Data>();
			List<string> items = new List<string>();
			foreach (KeyValuePair<short, control.contents.ArtistControl.Data> pair in control.contents.ArtistControl.Map) {
				control.contents.ArtistControl.Data data = pair.Value;
				if (false == data.IsProfileImage) {
					continue;
				}
				
				artistDataList.Add( data );
				items.Add( WWWFile_DownloadPathExternalInterface.Url(data.ProfileImageDownloadPath) );
			}
			param.items = items.ToArray();
			// selectedIdx defaults to -1, meaning no selection. It becomes the current profile
			// artist's position, found by comparing download URLs, and IndexOf yields -1 again
			// when that URL is not among the items. oldIndex keeps this starting value for
			// restore.
			int oldIndex = param.selectedIdx = -1;
			if (null != control.contents.UserControl.ProfileArtist) {
				string profileImagePath = WWWFile_DownloadPathExternalInterface.Url( control.contents.UserControl.ProfileArtist.ProfileImageDownloadPath );
				if (false == string.IsNullOrEmpty( profileImagePath )) {
					oldIndex = param.selectedIdx = items.IndexOf( profileImagePath );
				}
			}
			param.createItemCallback = delegate(SelectPopup pop, int idx, GameObject go2) {
				UITexture thumbnail = go2.transform.FindChild("texture").GetComponent<UITexture>();
				thumbnail.SetTexture( ViewControl.ToProfilePath( artistDataList[idx].Code ) );
			};
			// Marks the picked item and lights the restore item's marker only when the pick equals
			// the starting index. OK is enabled for any index other than -1.
			param.selectCallback = delegate(SelectPopup pop, int idx, GameObject go2) {
				if (null != go2) {
					go2.transform.FindChild("selection").gameObject.SetActive(true);
				}
				
				if (isCancellable) {
					pop.ItemRestore.transform.Find("selection").gameObject.SetActive(idx == oldIndex);
				}
		
				pop.BtnOkAsCommon.IsEnable = (-1 != idx);
			};
			param.deselectCallback = delegate(SelectPopup pop, int idx, GameObject go2) {
				go2.transform.FindChild("selection").gameObject.SetActive(false);

				pop.BtnOkAsCommon.IsEnable = (-1 != idx);
			};

			if (isCancellable) {
				param.useRestore = true;
				param.restoreCreateCallback = delegate(SelectPopup pop, GameObject go2) {
					UITexture thumbnail = go2.transform.FindChild("texture").GetComponent<UITexture>();
					thumbnail.SetTexture( ViewControl.ToProfilePath( control.contents.UserControl.ProfileArtistCode ) );
				};
				param.restoreCallback = delegate(SelectPopup pop, GameObject go2) {
					pop.SelectedIndex = oldIndex;
				};
			}
	
			List<WWWFile.DownloadPath> downList = new List<WWWFile.DownloadPath>();
			// Preloads only the first 24 profile images: with 30 artists, indices 0 to 23 are
			// loaded; with 5 artists, all five.
			for(int i = 0, max = Mathf.Min( 24, artistDataList.Count); i < max; ++i) {
				control.AssetControl.AddPathSafe( downList, artistDataList[i].ProfileImageDownloadPath );
			}
			view.LoadingIndicator.Active();
			control.AssetControl.PreloadTexture(downList, delegate() {
				view.LoadingIndicator.Complete();

				SelectPopup pop = Popup.Get( isCancellable ? "Popup_Select_Star_2Btn" : "Popup_Select_Star_Force" ) as SelectPopup;
				// The OK button starts enabled only when the current profile artist was found
				// among the items.
				pop.transform.Find("drag/btn_ok").GetComponent<view.CommonButton>().IsEnable = (-1 != param.selectedIdx);
				pop.Open(param, delegate(Popup pop2, Result btn) {
					if (btn.isOk) {
						int selectedIndex = ((SelectPopup)pop2).SelectedIndex;
						control.contents.ArtistControl.Data selectedData = artistDataList[selectedIndex];
						OnSelectPhoto onChangePhoto = delegate(control.contents.ArtistControl.Data select) {
							if (selectCallback != null) {
								selectCallback(select);
							}
							if (null != callback) {
								callback(pop2, btn);
							}
						};
						// onChangePhoto wraps both callbacks so OnSelectStar fires them only after
						// the server accepts the change.
						OnSelectStar(selectedIndex, selectedData, onChangePhoto);

						// Issued right after the change request, without waiting for its result.
						if (false == control.contents.TutorialControl.IsCompleted) {
							control.contents.TutorialControl.Synchronize();
						}
					} else {
						if (selectCallback != null) {
							selectCallback(null);
						}
						if (null != callback) {
							callback(pop2, btn);
						}
					}
				});
			});
		}
		/// <summary>
		/// Completes the loading indicator on any result but invokes callback only for Ok; any
		/// other result ends here.
		/// </summary>
		private static void OnSelectStar(int selectedIndex, control.contents.ArtistControl.Data selectedData, OnSelectPhoto callback)
		{
			view.LoadingIndicator.Active();
			control.contents.UserControl.ChangeProfileArtist( selectedData, delegate(control.contents.UserControl.CHANGE_PROFILE_RESULT result) {
				view.LoadingIndicator.Complete();
				switch (result) {
				case control.contents.UserControl.CHANGE_PROFILE_RESULT.Ok:
					if (null != callback) {
						callback(selectedData);
					}
					break;

				default:
					break;
				}
			});
		}
	}
}
