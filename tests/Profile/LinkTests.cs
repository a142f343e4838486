using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;
using Tests.Support;
using UnityEngine;
using Xunit;
using URI_RESULT = com.quaretra.superstar.app.control.UriExecuteControl.URI_RESULT;

namespace Tests.Profile
{
	// The coupon popup of the profile card, the game's deep links and the web view they open.
	public class LinkTests : ProfileTest
	{
		/// <summary>
		/// Each link's result callback appends here in call order, and the tests index into it.
		/// </summary>
		readonly List<URI_RESULT> results = new List<URI_RESULT>();

		void Link(string uri)
		{
			UriExecuteControl.OpenUri(new Uri(uri), results.Add);
		}

		[Fact]
		public void CouponCodeSpreadsOverItsFieldsAndOnlyAnUnusedKnownOneIsTaken()
		{
			Card();
			Tap(Info + "My/PromotionLayout/BtnCoupon");
			const string C = GameBoot.Popups + "Popup_Coupon(Clone)/";
			CouponPopup coupon = GameBoot.Shown(C + "Step1").transform.parent.GetComponent<CouponPopup>();
			// This splits an eight-character code four and four, e.g. "10203040" into "1020" and
			// "3040". The state is read before Step2's OK because that tap empties the fields.
			Func<string, CouponPopup.STATE> use = code =>
			{
				Type(C + "Step1/Input0", code.Substring(0, 4));
				Type(C + "Step1/Input1", code.Substring(4));
				Tap(C + "Step1_BtnOk");
				GameBoot.Until(() => coupon.State != CouponPopup.STATE.Input);
				CouponPopup.STATE state = coupon.State;
				Tap(C + "Step2_BtnOk");
				return state;
			};
			// typing past a field's four characters goes on in the next field
			Type(C + "Step1/Input0", "10203");
			Assert.Equal(new[] { "1020", "3" }, Array.ConvertAll(coupon.Step1_Input, i => i.text));
			Assert.False(coupon.Step1_BtnOk.IsEnable);
			// Input1 becomes "3040". All eight characters are now present, so OK turns on.
			Type(C + "Step1/Input1", "040");
			Assert.True(coupon.Step1_BtnOk.IsEnable);
			Tap(C + "Step1_BtnOk");
			Assert.True(GameBoot.Until(() => coupon.State == CouponPopup.STATE.Comfirm));
			Assert.Equal(LocaleControl.GetString(125103001), coupon.Step2_Msg.text);
			Assert.True(MessageControl.IsNewMark);
			Tap(C + "Step2_BtnOk");
			Assert.Equal(new[] { "", "" }, Array.ConvertAll(coupon.Step1_Input, i => i.text));

			// The code just accepted is refused the second time.
			Assert.Equal(CouponPopup.STATE.AlreadyUsedSameCoupon, use("10203040"));
			Assert.Equal(CouponPopup.STATE.NotExistCoupon, use("99999999"));
			Assert.Equal(CouponPopup.STATE.ExpiredCoupon, use("90909090"));
			// The server gone: the failed request closes the indicator and leaves the code to send again.
			Server.Dispose();
			Type(C + "Step1/Input0", "1020");
			Type(C + "Step1/Input1", "3040");
			Tap(C + "Step1_BtnOk");
			// The state stays Input after a failure, so the wait is on the indicator closing
			// instead.
			Assert.True(GameBoot.Until(() => !LoadingIndicator.IsActive));
			Assert.Equal(CouponPopup.STATE.Input, coupon.State);
		}

		[Fact]
		public void DeepLinksOpenThePopupsTheyName()
		{
			Link("ss://popup1?icon=icon_notice&title=Hello&msg=World&btnok=OK");
			Assert.Equal("Hello", GameBoot.Shown(GameBoot.Popups + "Popup_Notice_1Btn(Clone)").GetComponent<Popup>().TitleText);
			Ok("Popup_Notice_1Btn");
			Link("ss://fullpopup1?imageurl=" + Server.Url + "/cdn/full/1.png?1&file=full1");
			Assert.True(GameBoot.Shown(GameBoot.Popups + "Popup_FullImg(Clone)").GetComponent<Popup>().ImageTexture);
			Ok("Popup_FullImg");
			Link("ss://signup");
			Tap(SignUpPopup + "Register1/BtnSkip");
			// signup was skipped, so its result is Cancel. The two notice-type popups confirmed
			// with OK.
			Assert.Equal(new[] { URI_RESULT.Ok, URI_RESULT.Ok, URI_RESULT.Cancel }, results);

			Link("ss://postbox");
			Tap(GameBoot.Popups + "Popup_Message_List(Clone)/BtnXBase");
			// The fourth result belongs to the post box, closed with X.
			Assert.Equal(URI_RESULT.Cancel, results[3]);
			// the mail list and the promotions only refresh, behind the loading indicator
			Link("ss://messagelist");
			Link("ss://promotion");
			Assert.True(GameBoot.Until(() => !LoadingIndicator.IsActive));
			Link("ss://store?type=gold");
			// Focused is checked first because the wait can run before any popup has focus.
			Assert.True(GameBoot.Until(() => Popup.Focused && Popup.Focused.name == "Popup_Shop"));
		}

		[Fact]
		public void DeepLinksOpenTheScenesTheyName()
		{
			// difficult=1 must select Difficult.NORMAL.
			Link("ss://selectmusic?music=101&difficult=1");
			// Counting results ties each wait to this link's own callback, not to a scene opened
			// earlier.
			Assert.True(GameBoot.Until(() => results.Count == 1 && GameBoot.Opened(SceneControl.SCENE_TYPE.SelectMusic)));
			Assert.Equal(101, GameControl.SelectedMusicCode);
			Assert.Equal(Difficult.NORMAL, GameControl.SelectedDifficult);
			Link("ss://inventory?team=1");
			Assert.True(GameBoot.Until(() => results.Count == 2 && GameBoot.Opened(SceneControl.SCENE_TYPE.Inventory)));
			Assert.Equal(1, InventoryControl.SelectedGroupCode);
			Link("ss://relogin");
			Assert.True(GameBoot.Until(() => results.Count == 3 && GameBoot.Opened(SceneControl.SCENE_TYPE.Lobby)));
			Assert.Equal(new[] { URI_RESULT.Ok, URI_RESULT.Ok, URI_RESULT.Ok }, results);
		}

		[Fact]
		public void WebPageOpensUnderItsBarRetriesOnceAndClosesFromTheBar()
		{
			string page = Server.Url + "/page/notice?title=News&bgm=pause";
			WebViewBar bar = GamePanels.Instance.WVBar;
			Link(page);
			Assert.True(GameBoot.Until(() => WebViewControl.IsShow() && bar.lbBase.text == "News"));
			// Only the page itself has been loaded, so there is no history and no back button.
			Assert.Equal(new[] { page }, WebViewControl.WebViewObject.LoadedUrls);
			Assert.True(bar.Base.gameObject.activeSelf && !bar.canGoBack && WebViewControl.IsPauseBgm);
			Assert.Equal(new[] { URI_RESULT.Ok }, results);

			// the page's own requests come encrypted with a key the native bridge hides: none is acted on
			WebViewObject view = WebViewControl.WebViewObject;
			view.FromPage(Uri.EscapeDataString("[\"wv://close\"]"));
			// Five frames give any action taken from the message time to run before the view is
			// checked.
			for (int i = 0; i < 5; ++i) Host.Frame();
			Assert.True(WebViewControl.IsShow());

			// the page asks for a reload: once it is done at once, the second time a popup offers it
			view.FromPage("reload");
			// The first reload loads the same page a second time.
			Assert.True(GameBoot.Until(() => view.LoadedUrls.Count == 2));
			view.FromPage("reload");
			Ok("Popup_Notice_2Btn");
			// The offered reload replaces the view object and restores the bar's title.
			Assert.True(GameBoot.Until(() => WebViewControl.IsShow() && WebViewControl.WebViewObject != view && bar.lbBase.text == "News"));

			Tap("GamePanels/WVBar/Base/barExit");
			// Closing from the bar must undo all four: the view, its object, the bar and the music
			// pause.
			Assert.False(WebViewControl.IsShow() || WebViewControl.WebViewObject || bar.Base.gameObject.activeSelf || WebViewControl.IsPauseBgm);
		}
	}
}
