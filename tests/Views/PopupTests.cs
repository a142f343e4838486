using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.popup;
using UnityEngine;
using Xunit;

namespace Tests.Views
{
	public class PopupTests : ViewsTest
	{
		readonly List<bool> results = new List<bool>();

		public PopupTests()
		{
			// These are the button labels of the notice popup.
			Texts((114004001, "OK"), (114004002, "Cancel"));
			// The popup prefab's buttons send OnClick(button) to the popup.
			Host.PrefabLoaded = prefab =>
			{
				Popup pop = prefab.GetComponent<Popup>();
				Wire(pop.BtnOkBase.gameObject, pop, "OnClick");
				Wire(pop.BtnCancelBase.gameObject, pop, "OnClick");
			};
		}

		Popup OpenLogout()
		{
			Popup pop = ViewControl.OpenLogoutPopup(ok => results.Add(ok));
			// Ten frames let the popup be built and pass its show delay.
			Frames(10);
			return pop;
		}

		[Fact]
		public void NoticePopupButtonsReachTheCallbackWithTheirButton()
		{
			Popup pop = OpenLogout();
			Assert.Same(Panels.Popups, pop.transform.parent);
			// The screen stays locked while the popup is up and frees a few frames after the
			// answer.
			Assert.True(ViewControl.IsScreenLocked);
			Assert.True(UICamera.Click(pop.BtnOkBase.gameObject));
			Assert.Equal(new[] { true }, results);
			Frames(10);
			Assert.False(ViewControl.IsScreenLocked);

			pop = OpenLogout();
			Assert.True(UICamera.Click(pop.BtnCancelBase.gameObject));
			Assert.Equal(new[] { true, false }, results);
		}

		[Fact]
		public void PopupIsReusedFromItsCacheUntilItsTeardown()
		{
			Popup pop = OpenLogout();
			UICamera.Click(pop.BtnOkBase.gameObject);
			// Reopened while it closes, the same popup comes back from the cache.
			Assert.Same(pop, OpenLogout());
			Frames(10);
			Assert.True(pop);
			UICamera.Click(pop.BtnCancelBase.gameObject);
			Frames(10);
			// After a full close the popup is destroyed, so the next open builds a new one.
			Assert.False(pop);
			Popup fresh = OpenLogout();
			Assert.True(fresh && fresh != pop);
			Assert.True(UICamera.Click(fresh.BtnOkBase.gameObject));
			Assert.Equal(new[] { true, false, true }, results);
		}

		[Fact]
		public void WaitShowsThePopupOnlyAfterItsDelay()
		{
			// Taken before the open, so the measured time includes the frame the popup is built
			// on.
			float openedAt = Time.time;
			Popup pop = ViewControl.OpenLogoutPopup(null);
			Assert.True(Host.RunUntil(() => !pop.transform.IsHideTransform(), 60));
			// Built on the next frame, then shown by Wait.Active(0.1 s).
			Assert.InRange(Time.time - openedAt, 0.1f + Host.FrameTime, 0.1f + 2.5f * Host.FrameTime);
		}
	}
}
