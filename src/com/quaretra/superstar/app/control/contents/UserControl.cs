/*
 * Holds the logged-in player record as static state and exposes its fields as properties. When no
 * player is open, these properties return defaults and ignore writes. Open installs the Player,
 * opens account-tagged storages and dependent controls, then refreshes headphones; Close does the
 * reverse. Setters notify observers with an event id. Nickname, language and profile-artist
 * changes call an Account command and update the local value only in its success callback.
 * Headphones refill over time from a last-charge timestamp, and Prefs gives each player its own
 * PlayerPrefs keys.
 */
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.app.control.contents;
using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.template;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.factory;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.app.util;
using App;
using UnityEngine;

using System.Text;
using com.quaretra.superstar.app.control.store.delegator;

namespace com.quaretra.superstar.app.control.contents
{
#region UserControl.cs
    /// <summary>
    /// 플레이어의 정보를 관리하는 class.
    /// </summary>  
    public class UserControl
    {
        // __Constant values
    #region static Constant
        
        public static int NicknameChangeDiamondCost = 50;
        
        /// <summary>
        /// 최대 응원 횟수.
        /// </summary>
        public static int MaxHeadphone = 9999;
        /// <summary>
        /// 카드 기본 최대값.
        /// </summary>
        public static int InitMaxCardInvenCount = 200;
        /// <summary>
        /// 플레이어의 Card Inventory는 1회 구매 당 확장되는 최대값.
        /// </summary>
        public static int MaxCardInvenExpandCount = 300;
        /// <summary>
        /// 최대 보유 응원 티켓 갯수.
        /// </summary>
        public static int MaxRechagableHeadphone = 5;
        /// <summary>
        /// 응원 티켓 충전 시간.
        /// </summary>
        public static long HeadphoneChargeTermMs = 5L * 60L * 1000L;
        
        /** 클래스명 */
        private const string CLASSNAME = "UserControl";
    #endregion
        /// <summary>
        /// 초기화 여부.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is opened; otherwise, <c>false</c>.
        /// </value>
        public static bool IsOpened
        {
            get
            {
                // Being open is defined solely by Me being non-null; every guarded property below
                // depends on this.
                return (null != Me);
            }
        }
        
        /// <summary>
        /// 초기화.
        /// </summary>
        public static void Open(Player player)
        {
            // Close runs first, so opening with a new player tears down the previous player's
            // storages and controls before anything is replaced.
            Close();
            // Me is assigned before the dependent controls open and before UpdateHeadphone runs,
            // because that method and the property setters do nothing while Me is null.
            Me = player;

            // The three storages are keyed by music id, card object id and message object id, and
            // all are tagged "Account". Close later releases them by that tag.
            Storage<short, Record>.Open(null, (Record v) => { return v.musicID; }, "Account");
            Storage<long, Card>.Open(null, (Card v) => { return v.objectID; }, "Account");
            Storage<long, Message>.Open(null, (Message v) => { return v.objectID; }, "Account");

            ProvideControl.Open();            
            MusicRankingControl.Open();
            TutorialControl.Open();
            AttendanceSystemControl.Open();

            // Computes any headphones earned while the player was away. In the scenes that
            // UpdateHeadphone skips, nothing changes yet.
            UpdateHeadphone();

            ObserverMap.NotifyObservers(EID.USER_OPENED);
        }
        /// <summary>
        /// 초기화 해제.
        /// </summary>
        public static void Close()
        {
            if (true == IsOpened)
            {
                // Me is cleared first, so IsOpened is false for the rest of Close and every
                // guarded setter becomes a no-op.
                Me = null;

                TutorialControl.Close();                
                MusicRankingControl.Close();
                InventoryControl.Close();
                ProvideControl.Close();
                AttendanceSystemControl.Close();

#region Storage
                // Releases what was registered under the "Account" tag, which includes the
                // storages opened in Open.
                DisposeMap.DisposeAllByTag("Account");
#endregion Storage
                
                // The backing field is written directly because the HeadphoneRemainingTimeMs
                // setter would ignore the write now that Me is null.
                HeadphoneRemainingTimeMs_ = -1;

                ObserverMap.NotifyObservers(EID.USER_OPENED);

                AvaliableBeginnerProducts = null;
            }
        }
        /// <summary>
        /// The Player record that every property below reads and writes. Only Open and Close set
        /// it.
        /// </summary>
        public static Player Me
        {
            get;
            private set;
        }
#region UserInfomation
        /// <summary>
        /// 사용자 ID.
        /// </summary>
        public static long ObjectID
        {
            get
            {
                // Returns -1 while closed. Prefs keys are built from this value, which is why
                // Prefs checks IsOpened first.
                if (false == IsOpened) 
                {
                    return -1;
                }

                return Me.objectID;
            }
        }
        /// <summary>
        /// 마지막 로그인 시각.
        /// </summary>
        public static DateTime LastLoginTime
        {
            get 
            {
                if (false == IsOpened)
                {
                    return SystemExtension.DateNone;
                }

                // The player's lastLogin is a millisecond timestamp converted through
                // MsToDateTime.
                return Me.lastLogin.MsToDateTime();
            }
        }
        /// <summary>
        /// 닉네임.
        /// </summary>
        public static string Nickname
        {
            get 
            {
                if (false == IsOpened) 
					return string.Empty;

                return Me.nickname;
            }

            set 
            {
                // Like the other setters here, this changes only the local record and raises an
                // observer event; it sends nothing to the server.
                if (false != IsOpened)
                {
                    Me.nickname = value;
                    ObserverMap.NotifyObservers(EID.USER_NICKNAME_CHANGED);
                }
            }
        }

        public static int NicknameChanger
        {
            get 
            {
                if (false == IsOpened) 
					return 0;

                return Me.nicknameChanger;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    Me.nicknameChanger = value;
                    ObserverMap.NotifyObservers(EID.USER_NICKNAME_CHANGER_CHANGED);
                }
            }
        }
        
        /// <summary>
        /// 별 - 월드맵 확장, 하이라이트 곡에 쓰임.
        /// </summary>
        public static int Stars
        {
            get 
            {
                if (false == IsOpened) 
					return 0;

                return Me.collectStars;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    Me.collectStars = value;
                    ObserverMap.NotifyObservers(EID.USER_STARS_CHANGED);
                }
            }
        }
        
        /// <summary>
        /// The result reported by ValidNickname.
        /// </summary>
        public enum VALID_NICKNNAME_RESULT
        {
            /** 정상 작동했다 */
            Ok,
            /** 중복된 닉네임 건 것 */
            Duplicated,
            /** 올바르지 않은 닉네임 */
            BadNickname,
            /** 로그인하지 않은 상태 */
            NotLogin,
            /** 그 밖의 예외 */
            Except
        }
        
        /// <summary>
        /// 닉네임 검증
        /// </summary>
        public static void ValidNickname(string nickname, System.Action<UserControl.VALID_NICKNNAME_RESULT> callback)
        {
            // Without a player, NotLogin is reported synchronously and no request is sent.
            if (false != IsOpened)
            {
                // The callback fires later from the network handler. Nothing local changes here,
                // because this only checks the name.
                Account.isValidNickname((NetworkHandler handle) =>
                                        {
                    if (true == handle.isSucceed)
                    {
                        if (null != callback)
                        {
                            callback(UserControl.VALID_NICKNNAME_RESULT.Ok);
                        }
                    }
                    else
                    {
                        // Failure codes are mapped as follows: -5000 to Duplicated, -5001 to
                        // BadNickname, and anything else to Except.
                        switch (handle.code)
                        {
                        case -5000:
                            if (null != callback)
                            {
                                callback(UserControl.VALID_NICKNNAME_RESULT.Duplicated);
                            }
                            break;

                        case -5001:
                            if (null != callback)
                            {
                                callback(UserControl.VALID_NICKNNAME_RESULT.BadNickname);
                            }
                            break;

                        default:
                            if (null != callback)
                            {
                                callback(UserControl.VALID_NICKNNAME_RESULT.Except);
                            }
                            break;
                        }
                    }
                    return;
                }, nickname);
            }
            else
            {
                if(null != callback)
                {
                    callback(UserControl.VALID_NICKNNAME_RESULT.NotLogin);
                }
            }
        }
        
        /// <summary>
        /// 실행 결과를 표시하는 열거체.
        /// </summary>
        public enum CHANGE_NICKNNAME_RESULT
        {
            /** 정상 작동했다 */
            Ok,
            /** 중복된 닉네임 건 것 */
            Duplicated,
            /** 올바르지 않은 닉네임 */
            BadNickname,
            /** 로그인하지 않은 상태 */
            NotLogin,
            /** 그 밖의 예외 */
            Except
        }
        
        /// <summary>
        /// 플레이어의 닉네임을 변경한다.
        /// 
        /// __ 닉네임 변경권이 없으면 다이아몬드가 사용된다.
        /// </summary>
        public static void ChangeNickname(string nickname, System.Action<UserControl.CHANGE_NICKNNAME_RESULT> callback)
        {
            if (false == IsOpened)
            {
                if(null != callback)
                {
                    callback(UserControl.CHANGE_NICKNNAME_RESULT.NotLogin);
                }
                return;
            }
            // The local nickname and balances change only after the server reports success. A
            // failed request leaves them untouched.
            Account.changeNickname( (NetworkHandler handle) => {
                if (true == handle.isSucceed)
                {
                    // Goes through the Nickname setter, so observers receive
                    // USER_NICKNAME_CHANGED.
                    Nickname = nickname;
                    // A nickname-change ticket is used in preference to diamonds. For example,
                    // with 2 tickets the count drops to 1 and the diamonds are untouched.
                    if (0 < NicknameChanger)
                    {
                        NicknameChanger--;
                    }
                    else
                    {
                        // With no tickets, the cost of 50 is taken from the diamonds. For example,
                        // 120 diamonds become 70, and event 503 is raised with the cost as its
                        // argument.
                        int changeCost = NicknameChangeDiamondCost;
                        Diamond -= changeCost;
                        ObserverMap.NotifyObservers(503, changeCost);
                    }

                    if(null != callback)
                    {
                        callback(UserControl.CHANGE_NICKNNAME_RESULT.Ok);
                    }
                }
                else
                {
                    // Failure codes are mapped the same way as in ValidNickname: -5000 to
                    // Duplicated, -5001 to BadNickname, and anything else to Except.
                    switch(handle.code)
                    {
                    case -5000:
                        if(null != callback)
                        {
                            callback(UserControl.CHANGE_NICKNNAME_RESULT.Duplicated);
                        }
                        break;
                    case -5001:
                        if (null != callback)
                        {
                            callback(UserControl.CHANGE_NICKNNAME_RESULT.BadNickname);
                        }
                        break;
                    default:
                        if (null != callback)
                        {
                            callback(UserControl.CHANGE_NICKNNAME_RESULT.Except);
                        }
                        break;
                    }
                }
            }, nickname);
        }
#endregion UserInfomation
#region Store
		/// <summary>
		/// UpdateMyEffects replaces this with an empty set, and Close sets it back to null.
		/// </summary>
		public static HashSet<short> AvaliableBeginnerProducts
		{
			get;
			private set;
		}
		
        /// <summary>
        /// 플레이어의 상품 정보를 갱신.
        /// </summary>
        public static void UpdateMyEffects(System.Action<UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Data>> callback)
        {
            // The set is reset before the coroutine is queued, so readers see it empty straight
            // away.
            AvaliableBeginnerProducts = new HashSet<short>();
            // The signal is built from a predicate that is true while StoreControl is not open.
            CoroutineTaskManager.AddTask(OnUpdateMyEffects(new CancellableSignal(
                    () => { return !StoreControl.IsOpened; },
                    null,
                    1),
                    callback)
            );
        }
        
        /// <summary>
        /// 상품 정보 갱신 코루틴.
        /// </summary>
        private static IEnumerator OnUpdateMyEffects(CancellableSignal signal, System.Action<UserControl.UPDATE_MY_EFFECT_RESULT, List<ProvideControl.Data>> callback)
        {
            // The callback receives Ok with a null list.
            List<ProvideControl.Data> provideList = null;
            
            UPDATE_MY_EFFECT_RESULT ret = UPDATE_MY_EFFECT_RESULT.Ok;

            // Yields one frame before the callback runs.
            yield return null;
            
            if (null != callback)
            {
                callback(UserControl.UPDATE_MY_EFFECT_RESULT.Ok, provideList);
            }
        }  
#endregion Store
        
#region Profile
        /// <summary>
        /// 디바이스 타입.
        /// </summary>
        public static int? Device
        {
            get 
            {
                if (false == IsOpened) 
                {
					return null;
                }
                
                return Me.device;
            }
        }
        
        /// <summary>
        /// Null while closed. Otherwise this is the player's stored language code.
        /// </summary>
        public static short? Language
        {
            get 
            {
                if (false == IsOpened)
                {
                    return null;
                }
                
                return Me.language;
            }
            set
            {
                // A null value falls back to the build's language.
                short languageCode = (short)VersionControl.BuildLanguage;
                if(true == value.HasValue)
                {
                    languageCode = value.Value;
                }
                // The locale is switched even when no player is open; only storing the code on the
                // player requires IsOpened.
                LocaleControl.LanguageCode = languageCode;
                if (true == IsOpened)
                {
                    Me.language = languageCode;
                    ObserverMap.NotifyObservers(EID.USER_LANGUAGE_CHANGED);
                }
            }
        }
        
        public enum CHANGE_LANGUAGE_RESULT
        {
            /** 정상 작동했다 */
            Ok,
            /** 로그인하지 않은 상태 */
            NotLogin,
            /** 그 밖의 예외 */
            Except
        }
        
        /// <summary>
        /// 사용자의 언어 설정 변경.
        /// </summary>
        /// <param name='language'>
        /// 변경할 정보.
        /// </param>
        /// <param name='callback'>
        /// 처리 결과
        /// </param>
        public static void ChangeLanguage(short language, System.Action<UserControl.CHANGE_LANGUAGE_RESULT> callback)
        {
            if(false == IsOpened)
            {
                if(null != callback)
                {
                    callback(UserControl.CHANGE_LANGUAGE_RESULT.NotLogin);
                }
                return;
            }
            
            
            // The new language is applied locally only after the server accepts it. Any failure
            // reports Except.
            Account.changeLanguage((NetworkHandler handle) => {
                if (true == handle.isSucceed)
                {        
                    Language = language;
            
                    if(null != callback)
                    {
                        callback(UserControl.CHANGE_LANGUAGE_RESULT.Ok);
                    }
                }
                else
                {
                    if(null != callback)
                    {
                        callback(UserControl.CHANGE_LANGUAGE_RESULT.Except);
                    }
                }
            }
            , language);
        }
        
        /// <summary>
        /// 프로필에 변경된 이미지. 
        /// </summary>
        /// <value>
        /// The profile image.
        /// </value>
        public static ArtistControl.Data ProfileArtist
        {
            get 
            {
                if (false == IsOpened) 
                {
                    return null;
                }
                
                // The stored image code is looked up through ArtistControl.Find. The result is
                // null when the player has no profile image.
                return (null != Me.profileImage) ? ArtistControl.Find(Me.profileImage.Value) : null;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    // The assigned value must be non-null, since its Code is read.
                    Me.profileImage = value.Code;
                    ObserverMap.NotifyObservers(EID.USER_PROFILE_ARTIST_CHANGED);
                }
            }
        }

        /// <summary>
        /// 프로필 이미지 코드
        /// </summary>
        public static short ProfileArtistCode
        {
            get
            {
                if(false == IsOpened)
                {
                    return -1;
                }
                
                // -1 means either that no player is open or that no profile image is set.
                return (null != Me.profileImage) ? Me.profileImage.Value : (short)-1;
            }
            
            set
            {
                if (false != IsOpened)
                {
                    Me.profileImage = value;
                    ObserverMap.NotifyObservers(EID.USER_PROFILE_ARTIST_CHANGED);
                }
            }
        }

        public enum CHANGE_PROFILE_RESULT
        {
            /** 정상 작동했다 */
            Ok,
            /** 로그인하지 않은 상태 */
            NotLogin,
            /** 그 밖의 예외 */
            Except
        }

        /// <summary>
        /// 사용자에게 아티스트 프로필 변경.
        /// </summary>
        /// <param name='artist'>
        /// 설정할 아티스트.
        /// </param>
        /// <param name='callback'>
        /// 처리 결과
        /// </param>
        public static void ChangeProfileArtist(ArtistControl.Data artist, System.Action<UserControl.CHANGE_PROFILE_RESULT> callback)
        {
            if (false == IsOpened)
            {
                if(null != callback)
                {
                    callback(UserControl.CHANGE_PROFILE_RESULT.NotLogin);
                }
                return;
            }
        
            Account.changeProfileImage((NetworkHandler handle) => {
                if (true == handle.isSucceed)
                {
                    
                    // The local profile is updated only after the server succeeds. The setter
                    // raises the change event, and the next line raises it again.
                    ProfileArtist = artist;
                    
                    ObserverMap.NotifyObservers(EID.USER_PROFILE_ARTIST_CHANGED);
                    
                    if (null != callback)
                    {
                        callback(UserControl.CHANGE_PROFILE_RESULT.Ok);
                    }
                }
                else
                {
                    if(null != callback)
                    {
                        callback(UserControl.CHANGE_PROFILE_RESULT.Except);
                    }
                }
            }
            , artist.Code);
        }
        
        
#endregion Profile
       
       
#region Tutorial
        
        /// <summary>
        /// 튜토리얼 진행 상황 저장.
        /// </summary>
        /// <value>
        /// The tutorial step.
        /// </value>
        public static TutorialStep TutorialStepValue
        {
            get 
            {
                // Returns TutorialStep.None while closed; TutorialControl.Step reads through this
                // property.
                if (false == IsOpened) 
                {
                    return TutorialStep.None;
                }
                
                return Me.tutorialStep;
            }
            
            set 
            {
                // Writes are dropped while closed. When they succeed, USER_TUTORIAL_STEP_CHANGED
                // is raised.
                if (false != IsOpened)
                {
                    Me.tutorialStep = value;
                    ObserverMap.NotifyObservers(EID.USER_TUTORIAL_STEP_CHANGED);
                }
            }
        }
#endregion Tutorial
        
#region Ticket
        /// <summary>
        /// 마지막 티켓 충전 시간.
        /// </summary>
        public static long LastHeadphoneChargeMs
        {
            get
            {
                if(false == IsOpened)
                {
                    return 0L;
                }
                // The millisecond timestamp from which the headphone refill interval is counted.
                return Me.lastHeadphoneCharge;
            }

            set
            {
                // Unlike most setters here, this raises no observer event.
                if(false != IsOpened)
                {
                    Me.lastHeadphoneCharge = value;
                }
            }
        }

        /// <summary>
        /// 응원 티켓
        /// </summary>
        public static int Headphone
        {
            get 
            {
                if (false == IsOpened) 
				{
					return 0;
				}

                return Me.headphone;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    // Raises USER_HEADPHONE_CHANGED on every write, including each step taken by
                    // UpdateHeadphone and UseHeadphone.
                    Me.headphone = value;
                    ObserverMap.NotifyObservers(EID.USER_HEADPHONE_CHANGED);
                }
            }
        }

        /// <summary>
        /// 리듬 포인트.
        /// </summary>
        public static int RhythmPoint
        {
            get 
            {
                if (false == IsOpened) 
				{
					return 0;
				}
                return Me.rhythmPoint;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    Me.rhythmPoint = value;
                    ObserverMap.NotifyObservers(EID.USER_RHYTHM_POINT_CHANGED);
                }
            }
        }
        /// <summary>
        /// 다이아몬드.
        /// </summary>
        public static int Diamond 
        {
            get 
            {
                if (false == IsOpened) 
				{
					return 0;
				}

                return Me.diamond;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    Me.diamond = value;
                    ObserverMap.NotifyObservers(EID.USER_DIAMOND_CHANGED);
                }
            }
        }
#endregion Ticket
        
#region Card Inventory
        /// <summary>
        /// 카드 인벤 확장 횟수.
        /// </summary>
        public static int CardInvenExpandCount
        {
            get
            {
                if (false == IsOpened)
                {
                    return 0;
                }
                return Me.cardInvenExpandCount;
            }

            set
            {
                if (false != IsOpened)
                {
                    Me.cardInvenExpandCount = value;
                    ObserverMap.NotifyObservers(EID.CARD_INVEN_EXPAND_COUNT_CHANGED);
                }
            }
        }
        
        /// <summary>
        /// 카드 인벤의 최대 수령 갯수.
        /// </summary>
        public static int CardInvenMaxCount
        {
            get
            {
                // Reads Me directly, with no open check.
                return Me.maxCardInvenCount;
            }
            
            set
            {
                if (false != IsOpened)
                {
                    Me.maxCardInvenCount = value;
                    ObserverMap.NotifyObservers(EID.CARD_INVEN_MAX_COUNT_CHANGED);
                }
            }
        }
#endregion Card Inventory
        
#region Experience Point & Level
        /// <summary>
        /// 경험치.
        /// </summary>
        public static float Exp
        {
            get 
            {
                if (false == IsOpened) 
				{
					return 0.0f;
				}

                float exp = 0;

                return exp;
            }
        }
        
        /// <summary>
        /// 레벨.
        /// </summary>
        public static int Level
        {
            get
            {
                if (false == IsOpened)
                {
                    // The level defaults to 1 while closed.
                    return 1;
                }
                
                return Me.level;
            }

            set
            {
                if (false != IsOpened)
                {
                    Me.level = value;
                    ObserverMap.NotifyObservers(EID.USER_LEVEL_CHANGED);
                }
            }
        }
#endregion Experience Point & Level
        
#region Headphone
        /// <summary>
        /// 티켓 회복까지 남은 시간
        /// </summary>
        public static long HeadphoneRemainingTimeMs
        {
            get 
            {
                if (false == IsOpened) 
                {
                    return 0L;
                }
                // This can be negative when a refill was already due at the last UpdateHeadphone,
                // and it is -1 after Close.
                return HeadphoneRemainingTimeMs_;
            }
            
            set 
            {
                if (false != IsOpened)
                {
                    HeadphoneRemainingTimeMs_ = value;
                    ObserverMap.NotifyObservers(EID.USER_HEADPHONE_REMAINING_TIME_CHANGED);
                }
            }
        }

        /// <summary>
        /// 티켓 회복까지 남은 시간
        /// </summary>
        public static DateTime HeadphoneRemainingTime
        {
            get
            {
                if(true == IsOpened)
                {
                    return HeadphoneRemainingTimeMs_.MsToDateTime();
                }
                return SystemExtension.DateNone;
            }
        }
        
        /// <summary>
        /// 응원 티켓 갱신.
        /// </summary>
        public static void UpdateHeadphone()
        {
            if (false == IsOpened)
            {
                return;
            }
            
            // Refill is not computed in the in-game, in-game loading, entry or title scenes.
            if((SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame)
            || (SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading)
            || (SceneControl.SceneId == SceneControl.SCENE_TYPE.Entry)
            || (SceneControl.SceneId == SceneControl.SCENE_TYPE.Title)
            )
            {
                return;
            }
            
            // At or above 5 headphones, nothing refills and the remaining time is not updated.
            if(Headphone < MaxRechagableHeadphone)
            {
                long currentMs = TimeControl.CurrentTimeMs;
                // The next refill is due one 300000 ms interval (five minutes) after the last
                // charge.
                long canBeChargedTimeMs = LastHeadphoneChargeMs + HeadphoneChargeTermMs;
                
                // Set before any refill is applied, so once a refill was due this value is zero or
                // negative.
                HeadphoneRemainingTimeMs = canBeChargedTimeMs - currentMs;
                
                if(canBeChargedTimeMs <= currentMs)
                {
                    // This equals HeadphoneChargeTermMs, because canBeChargedTimeMs was built by
                    // adding it to the last charge time.
                    long oneInterval = canBeChargedTimeMs - LastHeadphoneChargeMs;
                    long passMs = currentMs - LastHeadphoneChargeMs;
                    // Counts whole intervals elapsed. Example: last charge at 0 and now 770000
                    // gives passMs 770000 and count 2.
                    int count = (int)(passMs / oneInterval);
                    int potentialHeadphone = Headphone + count;
                    // Continuing the example: 2 headphones plus 2 gives 4, which is below 5. The
                    // headphones become 4, and the last charge moves to 770000 - 170000 = 600000,
                    // so the partial interval carries over and the next refill is due at 900000.
                    if(potentialHeadphone < MaxRechagableHeadphone)
                    {
                        Headphone = potentialHeadphone;
                        LastHeadphoneChargeMs = currentMs - (passMs % oneInterval);
                    }
                    else
                    {
                        // Reaching or passing the cap clamps the headphones to 5 and restarts the
                        // clock at now. For example, 3 plus 2 gives 5.
                        Headphone = MaxRechagableHeadphone;
                        LastHeadphoneChargeMs = currentMs;
                    }
                }
            }
        }
        
        /// <summary>
        /// 응원 티켓 차감.
        /// </summary>
        /// <param name='isSingle'>
        /// 싱글 플레이인지.
        /// </param>
        public static void UseHeadphone(bool isSingle)
        {
            // Throws when no headphones remain. This also happens while closed, because Headphone
            // then reads 0.
            if (Headphone <= 0)
            {
                throw new Exception(string.Format("BAD LOGIC: UserControl.UseMyTicket = {0}", Headphone));
            }
            
            // While at the cap the refill clock is idle, so it restarts at the moment of use.
            // Otherwise a stale last-charge time would let the next UpdateHeadphone grant several
            // refills at once.
            if (MaxRechagableHeadphone == Headphone)
            {
                LastHeadphoneChargeMs = TimeControl.CurrentTimeMs;
            }
            
            Headphone--;
        }
#endregion Headphone
        
#region Resource Management       
        /// <summary>
        /// 텍스쳐 로딩.
        /// </summary>
        public static void LoadTextures()
        {
            // 로딩할 텍스쳐
            EmptyFaceTexture = Resources.Load<Texture2D>("Texture/Faces/empty");
        }

        /// <summary>
        /// 텍스쳐 언로딩.
        /// </summary>
        public static void UnloadTextures()
        {
            // The field is passed by reference so the helper can change it.
            UnloadTexture.Unload( ref EmptyFaceTexture);
        }
        

        /// <summary>
        /// Backing store for HeadphoneRemainingTimeMs; Close writes it directly.
        /// </summary>
        private static long HeadphoneRemainingTimeMs_;
        /// <summary>
        /// Filled by LoadTextures from Resources at "Texture/Faces/empty".
        /// </summary>
        public static UnityEngine.Texture2D EmptyFaceTexture;
        #endregion Resource Management
        /// <summary>
        /// 플레이어의 User 별 개별 prefs 조작을 모아놨던 클래스.
        /// </summary>
        public static class Prefs
        {
            /// <summary>
            /// One builder is reused across every ConvertKey call.
            /// </summary>
            private static StringBuilder sb = null;
            /// <summary>
            /// 키 변환.
            /// 
            /// __ UI에서 셋팅한 유저 세팅 값에 대해서, (유저 별)개별로 조작할 수 있도록 변환해준다.
            /// </summary>
            private static string ConvertKey(string key)
            {
                if (null == sb)
                {
                    sb = new StringBuilder(256);
                }
                // Clears the reused builder before the new key is built.
                sb.Length = 0;
                // Example: ObjectID 1234 and key "Volume" give "1234_Volume", so each player's
                // settings stay apart on the same device.
                return sb.Append(ObjectID).Append('_').Append(key).ToString();
            }
            
            
            /// <summary>
            /// 기기에 값 저장.
            /// </summary>
            /// <param name='key'>
            /// 키
            /// </param>
            /// <param name='value'>
            /// 값
            /// </param>
            /// <param name='forceSave'>
            /// 강제 저장 여부
            /// </param>
            public static void SetString(string key, string value, bool forceSave = false)
            {
                // Writes are dropped when no player is open; otherwise the key would be prefixed
                // with -1.
                if (true == IsOpened)
                {
                    PlayerPrefs.SetString(ConvertKey(key), value);
                    
                    // Without forceSave the value stays in PlayerPrefs' memory until Unity writes
                    // it out itself.
                    if (true == forceSave)
                    {
                        PlayerPrefs.Save();
                    }
                }
            }
            
            /// <summary>
            /// 기기에 저장된 값 가져오기.
            /// </summary>
            /// <param name='key'>
            /// Key .
            /// </param>
            public static string GetString(string key, string defaultValue = null)
            {
                if (true == IsOpened)
                {
                    // Returns defaultValue both when no player is open and when the prefixed key
                    // is missing.
                    return PlayerPrefs.GetString(ConvertKey(key), defaultValue);
                }
                return defaultValue;
            }     
            
            /// <summary>
            /// 기기에 값 저장.
            /// </summary>
            /// <param name='key'>
            /// 키
            /// </param>
            /// <param name='value'>
            /// 값
            /// </param>
            /// <param name='forceSave'>
            /// 강제 저장 여부
            /// </param>
            public static void SetInt(string key, int value, bool forceSave = false)
            {
                if (true == IsOpened)
                {
                    PlayerPrefs.SetInt(ConvertKey(key), value);
                    
                    if (true == forceSave)
                    {
                        PlayerPrefs.Save();
                    }
                }
            }
            
            /// <summary>
            /// 기기에 저장된 값 가져오기.
            /// </summary>
            /// <param name='key'>
            /// Key .
            /// </param>
            public static int GetInt(string key, int defaultValue = 0)
            {
                if (true == IsOpened)
                {
                    return PlayerPrefs.GetInt(ConvertKey(key), defaultValue);
                }
                return defaultValue;
            }
            
            /// <summary>
            /// 기기에 값 저장.
            /// </summary>
            /// <param name='key'>
            /// 키
            /// </param>
            /// <param name='value'>
            /// 값
            /// </param>
            /// <param name='forceSave'>
            /// 강제 저장 여부
            /// </param>
            public static void SetFloat(string key, float value, bool forceSave = false)
            {
                if (true == IsOpened)
                {
                    PlayerPrefs.SetFloat(ConvertKey(key), value);
                    
                    if (true == forceSave)
                    {
                        PlayerPrefs.Save();
                    }
                }
            }
            
            /// <summary>
            /// 기기에 저장된 값 가져오기.
            /// </summary>
            /// <param name='key'>
            /// Key .
            /// </param>
            public static float GetFloat(string key, float defaultValue = 0)
            {
                if (true == IsOpened)
                {
                    return PlayerPrefs.GetFloat(ConvertKey(key), defaultValue);
                }
                return defaultValue;
            }
            
            /// <summary>
            /// 해당 키에 해당하는 데이터가 있는지 체크
            /// </summary>
            /// <param name='key'>
            /// 키
            /// </param>
            public static bool HasKey(string key)
            {
                // False while closed, whatever is stored under the key.
                if (true == IsOpened) 
                {
                    return PlayerPrefs.HasKey(ConvertKey(key));
                }
                
                return false;
            }
            
            /// <summary>
            /// 키 삭제.
            /// </summary>
            /// <param name='key'>
            /// 키
            /// </param>
            public static void DeleteKey(string key)
            {
                if (true == IsOpened)
                {
                    string newKey = ConvertKey(key);
                    // Deletes the prefixed key only if it exists; a missing key is a no-op.
                    if (true == PlayerPrefs.HasKey(newKey))
                    {
                        PlayerPrefs.DeleteKey(newKey);
                    }
                }
            }
        }
        /// <summary>
        /// The result reported by UpdateMyEffects; the coroutine always reports Ok.
        /// </summary>
        public enum UPDATE_MY_EFFECT_RESULT
        {
            Ok,
            Except
        }
    }
#endregion UserControl.cs
}
