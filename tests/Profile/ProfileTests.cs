using com.quaretra.superstar.app;
using com.quaretra.superstar.app.popup;
using Xunit;

namespace Tests.Profile
{
	public class ProfileTests : ProfileTest
	{
		[Fact]
		public void SettingsChosenOnTheProfileCardStayAfterARestart()
		{
			UserInfoPopup card = Profile<UserInfoPopup>();
			Assert.True(card.BgmSync[0].isChecked && card.PerformanceHigh.isChecked);
			Tap(Info + "SyncLayout/BgmSync3");
			Tap(Info + "Performance/Low");
			Assert.Equal(3, Setting.NoteSync);
			Assert.Equal(0, Setting.Quality);

			Restart();
			card = Profile<UserInfoPopup>();
			Assert.True(card.BgmSync[3].isChecked && !card.BgmSync[0].isChecked);
			Assert.True(card.PerformanceLow.isChecked && !card.PerformanceHigh.isChecked);
		}
	}
}
