using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using app = com.quaretra.superstar.app;
using prefs = com.quaretra.superstar.app.preferences;
using client = com.quaretra.superstar.client;
using account = com.quaretra.superstar.client.model.account;
using asset = com.quaretra.superstar.client.model.asset;
using stage = com.quaretra.superstar.client.model.stage;
using type = com.quaretra.superstar.client.model.type;
using System.Collections.Generic;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.client.command
{
    public class Game : ICommand
    {
        public Game()
        {

        }

		/// <summary>
		/// Reply shape of stageStart; the musicID field is reused as the session ID.
		/// </summary>
		private class stageStartResponse
		{
			public long musicID;
			public account.Challenge challenge;
		}

		/// <summary>
		/// 무대를 시작한다.
		/// </summary>
		/// <param name="callback">서버로부터 시작 결과가 전달되면 불리는 Action</param>
		/// <param name="musicCode">시작할 무대의 음악 코드</param>
		/// <param name="difficult">난이도</param>
        public static NetworkHandler stageStart(Action<NetworkHandler, account.Challenge> callback, short musicCode, short difficult)
        {
            return client.request(delegate (NetworkHandler handle)
            {
				long musicID = 0;
				account.Challenge challenge = null;

				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JObject _object = (Newtonsoft.Json.Linq.JObject)handle.response.result;
					stageStartResponse result = _object.ToObject<stageStartResponse>();
					musicID = result.musicID;
					challenge = result.challenge;

					// The session ID is later sent by stageComplete, so stageStart has to succeed
					// first. A musicID above int.MaxValue would be truncated by the cast.
					Client.sessionID = (int) musicID;
				}

                if (callback != null) {

					// Only the challenge is passed on; musicID is kept only as Client.sessionID.
					callback(handle, challenge);
				}
            }, false, "Game", "stageStart", Client.userObjectID, Client.accessToken, musicCode, difficult);
        }

		/// <summary>
		/// 현재 진행중인 무대의 결과를 보고하여 성과를 반영한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 앨범, 주간 랭킹 등의 보상 내역이 전달된다.</param>
		/// <param name="score">무대 결과 점수</param>
		/// <param name="miss">무대 결과 Miss 횟수</param>
		/// <param name="good">무대 결과 Good 횟수</param>
		/// <param name="perfect">무대 결과 Perfect 횟수</param>
		/// <param name="sPerfect">무대 결과 Super Perfect 횟수</param>
		/// <param name="combo">무대 결과 최대 연타 횟수</param>
		/// <param name="leaderCardObjectID">무대에서 착용한 리더 카드의 고유 ID</param>
		/// <param name="bChallengeMode">챌린지 모드 여부</param>
        public static NetworkHandler stageComplete (Action<NetworkHandler, List<account.RecentProvide>> callback, int score, short miss, short good, short perfect, short sPerfect, short combo, long leaderCardObjectID, bool bChallengeMode)
        {
			// This request passes true to client.request, unlike most commands, and sends the
			// Client.sessionID stored by stageStart.
			return client.request ((NetworkHandler handle) => {

				List<account.RecentProvide> result = null;
				if(handle.isSucceed && handle.response.result != null) {	// 보상이 존재할경우

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();

					// Only the last reward entry is checked for the league headphone tag; its
					// quantity is copied into the weekly league control. An empty array would
					// throw here.
					if (result[result.Count-1].tag.Contains ("leagueGiftHeadPhone")) {

						app.control.contents.LeagueWeeklyControl.WeeklyRankRewardHeadPhone = result[result.Count-1].quantity;
					}
				}

				if(callback != null) {

					callback (handle, result);
				}
			}, true, "Game", "stageComplete", Client.userObjectID, Client.accessToken, Client.sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID, bChallengeMode);
        }

		/// <summary>
		/// 튜토리얼 단계 완료를 보고한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action</param>
		/// <param name="step">완료 보고한 튜토리얼 단계</param>
        public static NetworkHandler tutorialStepComplete (Action<NetworkHandler> callback, short step)
        {
			return client.request (delegate (NetworkHandler handle) {

				if(callback != null) {
					
					callback (handle);
				}
			}, false, "Game", "tutorialStepComplete", Client.userObjectID, Client.accessToken, step);
        }

		/// <summary>
		/// 챕터를 오픈하고 보상을 획득한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 획득한 보상의 정보가 전달된다.</param>
		/// <param name="chapterCode">오픈 요청하는 챕터의 코드</param>
        public static NetworkHandler chapterOpenReward (Action<NetworkHandler, List<account.RecentProvide>> callback, short chapterCode)
        {
			return client.request (delegate (NetworkHandler handle) {

				List<account.RecentProvide> result = null;
				
				if(handle.isSucceed && handle.response.result != null) {

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if(callback != null) {

					callback (handle, result);
				}
			}, false, "Game", "chapterOpenReward", Client.userObjectID, Client.accessToken, chapterCode);
        }

        /// <summary>
        /// Reply shape of getStageStatus: per-music records plus the current challenge.
        /// </summary>
        private class stageStatusResponse
        {
            public account.Record[] musicList;
            public account.Challenge challenge;
        }

		/// <summary>
		/// 무대의 현황 정보를 가져온다.
		/// </summary>
		/// <param name="callback">서버로부터 진행상태가 전달되면 불리는 Action</param>
        public static NetworkHandler getStageStatus(Action<NetworkHandler, account.Challenge> callback)
        {
            return client.request(delegate (NetworkHandler handle)
            {
                account.Challenge challenge = null;
                account.Record[] musicList = null;
                if (handle.isSucceed)
                {
                    Newtonsoft.Json.Linq.JObject _object = (Newtonsoft.Json.Linq.JObject)handle.response.result;
                    stageStatusResponse response = _object.ToObject<stageStatusResponse>();

                    musicList = response.musicList;
                    challenge = response.challenge;
					
					// Records are stored keyed by their short musicID before the callback runs.
					// The musicList is not passed to the callback.
					Storage<short, account.Record>.Open(musicList,(account.Record v)=>{
						return v.musicID;
					});
                }

                if (callback != null)
                {
                    callback(handle, challenge);
                }
            }, false, "Game", "getStageStatus", Client.userObjectID, Client.accessToken);
        }

		/// <summary>
		/// 챕터 개방할 수 있는 보상 리스트를 가져온다.
		/// </summary>
		/// <param name="callback">서버로부터 정보가 전달되면 불리는 Action</param>
        public static NetworkHandler getChapterRewardStatus (Action<NetworkHandler, short[]> callback)
        {
			return client.request (delegate (NetworkHandler handle) {

				short[] result = null;
				// Unlike the reward lists, this reply has no null check on result before the cast.
				if(handle.isSucceed) {

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<short[]>();
				}

				if(callback != null) {

					callback (handle, result);
				}
			}, false, "Game", "getChapterRewardStatus", Client.userObjectID, Client.accessToken);
        }

		/// <summary>
		/// 미션 보상을 요청하여 획득한다.
		/// </summary>
		/// <param name="callback">요청이 완료되면 불리는 Action. 획득한 보상의 정보가 전달된다.</param>
		/// <param name="missionDailyID">미션 보상을 수령하는 미션 코드</param>
        public static NetworkHandler getMissionReward (Action<NetworkHandler, List<account.RecentProvide>> callback, short missionDailyID)
        {
			return client.request (delegate (NetworkHandler handle) {

				List<account.RecentProvide> result = null;
				
				if(handle.isSucceed && handle.response.result != null) {

					Newtonsoft.Json.Linq.JArray _object = (Newtonsoft.Json.Linq.JArray)handle.response.result;
					result = _object.ToObject<List<account.RecentProvide>>();
				}

				if(callback != null) {

					callback (handle, result);
				}
			}, false, "Game", "getMissionReward", Client.userObjectID, Client.accessToken, missionDailyID);
        }

		/// <summary>
		/// 진행중인 챌린지를 포기한다.
		/// </summary>
		/// <param name="callback">포기 요청이 완료되면 불리는 Action</param>
        public static NetworkHandler giveUpChallenge(Action <NetworkHandler> callback)
        {
            return client.request(delegate(NetworkHandler handle)
            {
                if (callback != null)
                {
                    callback(handle);
                }
            }, false, "Game", "giveUpChallenge", Client.userObjectID, Client.accessToken);
        }
    }
}
