using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	public class SceneViewTests : ViewsTest
	{
		HelpScene OpenHelp()
		{
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.Help);
			Frames(3);
			return (HelpScene)SceneControl.SceneInstance;
		}

		[Fact]
		public void ViewButtonsReachTheirSceneHandlersThroughDoEvent()
		{
			HelpControl.Open();
			HelpScene scene = OpenHelp();
			bool korean = LocaleControl.LanguageCode == 0;
			Assert.Same(korean ? HelpControl.LeagueUrlList : HelpControl.LeagueEnUrlList, scene.arr);
			HelpView view = scene.MainView;
			Assert.True(UICamera.Click(Wire(view.transform.Find("BtnCards").gameObject, view, "OnHelpCards")));
			Assert.Same(korean ? HelpControl.CardUrlList : HelpControl.CardEnUrlList, scene.arr);
			// MainView.EVENT.BACK is the event Scene.Open wires to Back: HelpScene.OnBack locks for the next scene.
			Assert.False(LoadingIndicator.IsActive);
			Assert.True(UICamera.Click(Wire(view.transform.Find("BtnBack").gameObject, view, "OnBack")));
			Assert.True(LoadingIndicator.IsActive);
		}

		[Fact]
		public void LoadingIndicatorStaysUntilEveryActiveHasItsComplete()
		{
			HelpControl.Open();
			// The scene that opens Help locks (HelpScene.OnOpen completes it); a request still running holds the
			// second lock, as NetworkControl's time sync does.
			LoadingIndicator.Active();
			LoadingIndicator.ActiveTwo();
			OpenHelp();
			Assert.True(LoadingIndicator.IsActive && ViewControl.IsScreenLocked && Panels.Loading.Body.activeSelf);
			LoadingIndicator.CompleteTwo();
			Host.Frame();
			Assert.False(LoadingIndicator.IsActive || ViewControl.IsScreenLocked || Panels.Loading.Body.activeSelf);
			// A surplus Complete leaves no debt: the next Active locks again.
			LoadingIndicator.Complete();
			LoadingIndicator.Active();
			Assert.True(LoadingIndicator.IsActive && ViewControl.IsScreenLocked);
		}
	}
}
