// What the prefab files of the profile, account and coupon popups hold (tests/Profile runs them), and in
// scene 0 the status bar's profile button and the web view bar's buttons; Content calls Fill first for
// each prefab and Scene0 first for scene 0. A button carries the UIButtonMessage that sends its handler
// to the popup; a checkbox its receiver and radio group.
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using UnityEngine;

public static class ProfileContent
{
	static void Wire(GameObject button, Component target, string handler) { Content.Wire(button, target, handler); }

	// The status bar comes before the Startup object, so it starts (and hides itself) on the first frame.
	public static void Scene0(GameObject root)
	{
		Transform panels = root.transform.Find("GamePanels");
		Wire(panels.Find("User/Profile").gameObject, panels.Find("User"), "OnProfile");
		// The web view bar's back and close buttons are inside its base, hidden while no page is open.
		WebViewBar bar = panels.Find("WVBar").GetComponent<WebViewBar>();
		foreach (UICache button in new[] { bar.barBack, bar.barExit })
		{
			button.transform.parent = bar.Base.transform;
			Wire(button.gameObject, bar, "OnClick");
		}
	}

	public static bool Fill(GameObject p)
	{
		switch (p.name)
		{
			case "Popup_Info": Info(Base<UserInfoPopup>(p)); break;
			case "Popup_Info_Edit":
				EditPopup edit = Base<EditPopup>(p);
				Wire(edit.NameBase.gameObject, edit, "OnNameClick");
				Wire(edit.ProfileBase.gameObject, edit, "OnProfileClick");
				break;
			case "Popup_Select_Star_2Btn":
			case "Popup_Select_Star_Force":
				SelectPopup select = Base<SelectPopup>(p);
				Wire(select.ItemType, select, "OnSelect");
				Wire(select.ItemRestore.gameObject, select, "OnRestore");
				// the OK button sits on the draggable list
				select.BtnOkBase.transform.parent = p.transform.Find("drag");
				select.BtnOkBase.gameObject.name = "btn_ok";
				break;
			case "Popup_Select_Language":
				LanguagePopup language = Base<LanguagePopup>(p);
				Wire(language.EnglishBase.gameObject, language, "OnSelect");
				Wire(language.KoreanBase.gameObject, language, "OnSelect");
				break;
			case "Popup_Sign_Up":
				SignUpPopup sign = Base<SignUpPopup>(p);
				// Each step's labels, inputs and buttons inside the step's object, which the popup shows alone.
				Under(sign.Register1, sign.GiftLabel, sign.SaveLabel, sign.SignUpNewLabel, sign.BtnOk, sign.BtnSkip);
				Under(sign.Register2, sign.EmailInput, sign.EmailHeader, sign.EmailDummy, sign.PWInput, sign.PWHeader, sign.PWDummy,
					sign.PWRetypeInput, sign.PWRetypeHeader, sign.PWRetypeDummy, sign.SignUpInputLabel, sign.VerifyLabel, sign.BtnNext);
				Under(sign.Register3, sign.SignUpConfirmLabel, sign.ConfirmMessage1, sign.ConfirmMessage2, sign.EmailConfirmLabel, sign.BtnYes, sign.BtnNo);
				Wire(sign.BtnOk.gameObject, sign, "OnRegister1");
				Wire(sign.BtnSkip.gameObject, sign, "OnSkip");
				Wire(sign.BtnNext.gameObject, sign, "OnNext");
				Wire(sign.BtnYes.gameObject, sign, "OnYes");
				Wire(sign.BtnNo.gameObject, sign, "OnNo");
				break;
			case "Popup_Info_Login":
				LoginPopup login = Base<LoginPopup>(p);
				Wire(login.BtnLogin.gameObject, login, "OnLogin");
				break;
			case "Popup_Info_ChangeEmail":
				ChangeEmailPopup email = Base<ChangeEmailPopup>(p);
				Wire(email.BtnChange.gameObject, email, "OnChange");
				break;
			case "Popup_Info_ChangePassword":
				ChangePasswordPopup password = Base<ChangePasswordPopup>(p);
				Wire(password.BtnChange.gameObject, password, "OnChange");
				break;
			case "Popup_DeleteAccount":
				DeleteAccountPopup delete = Base<DeleteAccountPopup>(p);
				Wire(delete.WarningBtnOk.gameObject, delete, "OnDeleteStep1");
				Wire(delete.WarningBtnCancel.gameObject, delete, "OnCancel");
				Wire(delete.InputBtnOk.gameObject, delete, "OnDeleteStep2");
				Wire(delete.InputBtnCancel.gameObject, delete, "OnCancel");
				break;
			case "Popup_MemberLeave":
				LeaveMemberPopup leave = Base<LeaveMemberPopup>(p);
				leave.NicknameInput.label = leave.NicknameLabel;
				leave.BtnDeleteBase.gameObject.GetComponent<CommonButton>();
				Wire(leave.BtnDeleteBase.gameObject, leave, "OnDelete");
				break;
			case "Popup_Coupon":
				CouponPopup coupon = Base<CouponPopup>(p);
				Transform step1 = coupon.Step1.transform;
				coupon.Step1_Msg = new[] { Get<UILabel>(step1, "Msg0"), Get<UILabel>(step1, "Msg1"), Get<UILabel>(step1, "Msg2") };
				coupon.Step1_Input = new[] { Get<UIInput>(step1, "Input0"), Get<UIInput>(step1, "Input1") };
				coupon.Step1_InputDummy = new[] { Get<UILabel>(step1, "Input0/Dummy"), Get<UILabel>(step1, "Input1/Dummy") };
				Wire(coupon.Step1_BtnOk.gameObject, coupon, "OnOk_Step1");
				Wire(coupon.Step1_BtnCancel.gameObject, coupon, "OnCancel_Step1");
				Wire(coupon.Step2_BtnOk.gameObject, coupon, "OnOk_Step2");
				break;
			default: return false;
		}
		return true;
	}

	// The profile card: inside one's own part (My) the sync settings, the graphics quality, the coupon
	// (PromotionLayout) and the account sections, each with its headers and buttons; its buttons; the
	// five note-sync checkboxes and the two quality ones, each a radio group.
	static void Info(UserInfoPopup info)
	{
		foreach (UICache part in new[] { info.SyncLayout, info.PromotionLayout, info.Guest, info.GuestWithLogout, info.Login })
			part.transform.parent = info.My.transform;
		Under(info.SyncLayout, info.BgmSyncHeader, info.BgmSyncTextDefault, info.BgmSyncTextSlower, info.TouchSyncHeader, info.BtnTouchSync);
		Under(info.My, info.PerformanceHeader, info.PerformanceHighText, info.PerformanceLowText);
		Under(info.PromotionLayout, info.CouponHeader, info.BtnCoupon);
		Under(info.Guest, info.GuestHeader1, info.GuestHeader2, info.BtnGuestSupport, info.BtnGuestLogin, info.BtnGuestSignUp);
		Under(info.GuestWithLogout, info.GuestWithLogoutHeader1, info.GuestWithLogoutHeader2, info.GuestWithLogoutHeader3,
			info.BtnGuestWithLogoutSupport, info.BtnGuestWithLogoutLogout, info.BtnGuestWithLogoutSignUp);
		Under(info.Login, info.LoginHeader1, info.LoginHeader2, info.BtnLoginSupport, info.BtnLoginChangeEmail, info.BtnLoginChangePassword, info.BtnLoginAnotherLogin);
		Wire(info.BtnGuestLogin.gameObject, info, "OnLogin");
		Wire(info.BtnGuestSignUp.gameObject, info, "OnSignUp");
		Wire(info.BtnGuestWithLogoutLogout.gameObject, info, "OnLogout");
		Wire(info.BtnLoginChangeEmail.gameObject, info, "OnChangeEmail");
		Wire(info.BtnLoginChangePassword.gameObject, info, "OnChangePassword");
		Wire(info.BtnLoginAnotherLogin.gameObject, info, "OnAnotherLogin");
		Wire(info.BtnCoupon.gameObject, info, "OnCoupon");
		foreach (CommonButton support in new[] { info.BtnGuestSupport, info.BtnGuestWithLogoutSupport, info.BtnLoginSupport })
			Wire(support.gameObject, info, "OnSupport");
		Wire(info.BtnTouchSync.gameObject, info, "OnTouchSync");
		Wire(info.My.transform.Find("BtnModify").gameObject, info, "OnModify");
		Wire(info.My.transform.Find("BtnLanguage").gameObject, info, "OnLanguage");
		Wire(info.Login.transform.Find("BtnLeave").gameObject, info, "OnRegularLeave");
		Wire(info.Guest.transform.Find("BtnLeave").gameObject, info, "OnMemberLeave");
		info.BgmSync = new UICheckbox[5];
		for (int i = 0; i < 5; ++i)
			info.BgmSync[i] = Check(info.SyncLayout.transform, "BgmSync" + i, info, "OnBGMSync" + i);
		info.PerformanceHigh = Check(info.My.transform.Find("Performance"), "High", info, "OnHighQ");
		info.PerformanceLow = Check(info.My.transform.Find("Performance"), "Low", info, "OnLowQ");
	}

	// Objects of a popup moved inside the section that holds them.
	static void Under(UICache section, params Component[] parts)
	{
		foreach (Component part in parts)
			part.transform.parent = section.transform;
	}

	static UICheckbox Check(Transform group, string name, Component receiver, string handler)
	{
		UICheckbox box = Get<UICheckbox>(group, name);
		box.eventReceiver = receiver.gameObject;
		box.functionName = handler;
		box.radioButtonRoot = group;
		return box;
	}

	static T Get<T>(Transform parent, string path) where T : Component
	{
		return parent.Find(path).GetComponent<T>();
	}

	// The popup's own class, with the message lines and base buttons as the player's Content wires them.
	static T Base<T>(GameObject prefab) where T : Popup
	{
		T pop = prefab.GetComponent<T>();
		Content.Messages(pop);
		Content.Buttons(pop);
		return pop;
	}
}
