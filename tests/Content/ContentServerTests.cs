using System;
using System.Linq;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using Xunit;
using Handler = com.quaretra.superstar.client.Client.NetworkHandler;
using Result = com.quaretra.superstar.app.control.contents.LeagueWeeklyControl.LEAGUE_GET_REWARD_RESULT;

namespace Tests.Content
{
	// The weekly league reward and the nickname input check against the game server stand-in.
	public class ContentServerTests
	{
		[Fact]
		public void WeeklyRewardIsTakenOnceAfterTheWeekAsTheClassRewardListShowsIt()
		{
			using (Live live = new Live())
			{
				LeagueWeekly week = Live.Wait<LeagueWeekly>(cb => League.getWeeklyRank((h, l) => cb(l)));
				Func<(Result, LeagueWeeklyControl.Reward)> take = () => Live.Wait<(Result, LeagueWeeklyControl.Reward)>(cb => LeagueWeeklyControl.GetReward((r, w) => cb((r, w))));
				Assert.Equal(Result.NotRewardTiming, take().Item1);

				live.Server.Server.ClockOffsetMs = week.endAt - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 60000;
				(Result result, LeagueWeeklyControl.Reward reward) = take();
				Assert.Equal(Result.Ok, result);
				// alone in the class, the player is first: the first row the lobby lists for the class
				LeagueWeeklyRewardControl.Data first = LeagueWeeklyRewardControl.Map.Values.First(d => d.LeagueClass == week.leagueClass);
				Assert.Equal(new[] { (first.ItemType, first.Quantity) }, reward.ProvideList.Select(p => (p.ItemType, p.Quantity)).ToArray());
				Assert.NotEqual(Result.Ok, take().Item1);
				Assert.Equal(live.Me.diamond + first.Quantity, Live.Wait(live.Login).diamond);
			}
		}

		[Fact]
		public void NicknameCheckKeepsToTheInputCharacterRangesAndRefusesTakenNames()
		{
			using (Live live = new Live())
			{
				Func<string, UserControl.VALID_NICKNNAME_RESULT> check = name => Live.Wait<UserControl.VALID_NICKNNAME_RESULT>(cb => UserControl.ValidNickname(name, cb));
				Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.Ok, check("Star42"));
				// a character outside every InputCharRangeData range
				Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.BadNickname, check("Star_42"));
				Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.Ok, check(live.Me.nickname));
				Authentication other = Live.Wait<Authentication>(cb => Account.createAuthentication((h, a) => cb(a)));
				Assert.True(Live.Wait<Handler>(cb => Account.createAccount(cb, other.provider, other.userID, other.localPassword, "Star42", 0, Device.ANDROID, true)).isSucceed);
				Assert.Equal(UserControl.VALID_NICKNNAME_RESULT.Duplicated, check("Star42"));
			}
		}
	}
}
