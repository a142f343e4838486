using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account;
using Newtonsoft.Json;

namespace com.quaretra.superstar.app.control
{
    static public class LoginControl
    {
        #region 상수들
        //----------------------------------------------------------
        private const string CLASSNAME = "LoginControl";

        static public int NicknameMinLength = 2;
        static public int NicknameMaxLength = 12;
        static public int PasswordMinLength = 6;
        static public int PasswordMaxLength = 12;
        public static int GamePlayCount;
        //----------------------------------------------------------

#endregion

        #region 멤버들
        //----------------------------------------------------------
        static private bool CreateNow = false;

        static public bool IsOpened { get; private set; }

        /// <summary>
        /// app-server의 POST /player 를 사용하여 계정 생성?
        /// </summary>
        static public bool CreNow { get { return CreateNow;} set { CreateNow = value;} }

        static List<ProvideControl.Data> LoginProvideList = null;
        //----------------------------------------------------------
        #endregion

        #region 열기/닫기
        //----------------------------------------------------------
        static public void Open()
        {
            Close();
            IsOpened = true;
        }

        static public void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
            }
        }
        //----------------------------------------------------------
        #endregion


        #region 계정관리
        //----------------------------------------------------------
        static public void SetupAccount(AuthProvider auth, string accountCode, string accessToken)
        {
            Auth = auth;
            AccountCode = accountCode;
            LoginAccessToken = accessToken;
        }

        static public void ClearAccount()
        {
            UserControl.Close();

            TutorialControl.Step = TutorialStep.None;

            Auth = AuthProvider.TEMP;
            AccountCode = string.Empty;
            LoginAccessToken = string.Empty;
            bResetCard = false;
            AuthObjectId = 0;
            CreateNow = false;
            LoginProvideList = null;
        }

        static public bool IsAccountExists
        {
            get { return !String.IsNullOrEmpty(AccountCode); }
        }

        static public bool IsLoginAvailable
        {
            get { return 0 != AuthObjectId; }
        }

        #region Properties(PlayerPrefs)
        //-------------------------------------------------------------------
        static public AuthProvider Auth
        {
            get { return (AuthProvider)PlayerPrefs.GetInt("adkjsad", 0);  }
            set { PlayerPrefs.SetInt("adkjsad", (int)value); }
        }

        static public string AccountCode
        {
            get { return PlayerPrefs.GetString("vjckkjd", string.Empty); }
            set { PlayerPrefs.SetString("vjckkjd", value); }
        }

        static public string LoginAccessToken
        {
            get { return PlayerPrefs.GetString("675tgh", string.Empty); }
            set { PlayerPrefs.SetString("675tgh", value); }
        }

        static public string LoginLoaclPassword
        {
            get { return PlayerPrefs.GetString("gaegfadfa", string.Empty); }
            set { PlayerPrefs.SetString("gaegfadfa", value); }
        }

        static public bool bResetCard
        {
            get { return 1 == PlayerPrefs.GetInt("sfdghljksfgjkiloer", 0); }
            set { PlayerPrefs.SetInt("sfdghljksfgjkiloer", (value ? 1 : 0)); }
        }

        static public bool bDuplicateLogin
        {
            get { return 1 == PlayerPrefs.GetInt("sfdghljkdupl", 0); }
            set { PlayerPrefs.SetInt("sfdghljkdupl", (value ? 1 : 0)); }
        }

        static public  bool IsGuestMember
        {
            get { return AuthProvider.TEMP == Auth; }
        }

        static public bool IsRegularMember
        {
            get { return AuthProvider.TEMP != Auth; }
        }

        static public  bool IsLogined
        {
            get { return UserControl.IsOpened; }
        }

        /// <summary>
        /// 갓 로그인해서 받은 후 바로 세팅하여 나중에 계속 사용하는 용도
        /// </summary>
        static public long AuthObjectId
        {
            get { return Int64.Parse(PlayerPrefs.GetString("gsdkln23r8yu9", "0")); }
            set { PlayerPrefs.SetString("gsdkln23r8yu9", value.ToString());  }
        }
        //-------------------------------------------------------------------
        #endregion

        #region 가입
        //-------------------------------------------------------------------
        public enum SIGNUP_RESULT : int
        {
            Ok,
            Duplicated,
            BadNickname,
            CreateFailed,
            AuthFailed,
            AlreadyCreated,
            Except,
        }

        static public void SignUp(int skipStep, string nickname, short languageCode, Action<SIGNUP_RESULT> callback)
        {
            if (0 < skipStep || IsAccountExists)
            {
                SignUpStep2(skipStep, nickname, languageCode, callback);
                return;
            }

            ClearAccount();

            Account.createAuthentication((handle, authInfo) =>
            {
                if (handle.isSucceed)
                {
                    SetupAccount(authInfo.provider, authInfo.userID, authInfo.localPassword);

                    LocaleControl.LanguageCode = languageCode;
                    CreateNow = true;
                    SignUpStep2(skipStep, nickname, languageCode, callback);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -5006:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.CreateFailed);
                                break;
                            }
                        default:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.Except);
                                break;
                            }
                    }
                }
            });
        }

        static private void SignUpStep2(int skipStep, string nickname, short languageCode, Action<SIGNUP_RESULT> callback)
        {
            Account.createAccount(handle =>
            {
                if (handle.isSucceed)
                {
                    if (null != callback) callback(SIGNUP_RESULT.Ok);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -5000:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.Duplicated);
                                break;
                            }
                        case -5001:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.BadNickname);
                                break;
                            }
                        case -5007:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.AlreadyCreated);
                                break;
                            }
                        default:
                            {
                                if (null != callback) callback(SIGNUP_RESULT.Except);
                                break;
                            }
                    }
                }
            }, Auth, AccountCode, LoginAccessToken, nickname, languageCode, VersionControl.TargetDevice, CreateNow);
        }
        //-------------------------------------------------------------------
        #endregion

        #region 로그인
        //-------------------------------------------------------------------
        public enum LOGIN_RESULT : int
        {
            Ok,
            UserNotFound,
            AuthFailed,
            IapExcept,
            Except,
        }

        static public void LoginAuto(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            if (false == IsAccountExists)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
                if (null != callback) callback(LOGIN_RESULT.Except, null);
                return;
            }

            Login(Auth, AccountCode, LoginAccessToken, false, false, callback);
        }

        static public void Login(AuthProvider auth, string accountCode, string accessToken, bool isSimpleTest, bool isTitleLogin, Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        { 
            Account.login(
                (handle, player, authObjectId) =>
                {
                    if (handle.isSucceed)
                    {
                        AuthObjectId = authObjectId.Value;
                        CreateNow = false; 
                        
                        if (isSimpleTest && !isTitleLogin)
                        {
                            SetupAccount(auth, accountCode, accessToken);
                            LoginStepFinal(LOGIN_RESULT.Ok, callback);
                        }
                        else
                        {
                            if (isTitleLogin) {
                                SetupAccount(auth, accountCode, accessToken);
                            }
                            UserControl.Open(player);
                            LoginStep3(callback);
                        }
                    }
                    else
                    {
                        if(isSimpleTest == false)
                        {
                            UserControl.Close();
                        }

                        switch (handle.code)
                        {
                            case -3001:
                            case -3008:
                                {
                                    if(isSimpleTest == false)
                                    {
                                        ClearAccount();
                                    }
                                    LoginStepFinal(LOGIN_RESULT.UserNotFound, callback);
                                    break;
                                }
                            case -5002:
                                {
                                    AuthObjectId = 0;
                                    LoginStepFinal(LOGIN_RESULT.UserNotFound, callback);
                                    break;
                                }
                            case -3002:
                                {
                                    LoginStepFinal(LOGIN_RESULT.AuthFailed, callback);
                                    break;
                                }
                            default:
                                {
                                    LoginStepFinal(LOGIN_RESULT.Except, callback);
                                    break;
                                }
                        }
                    }
                },
                auth, accountCode, accessToken, VersionControl.TargetDevice, CreateNow, false, isSimpleTest
            );
        }

        //-------------------------------------------------------------------
        static private void LoginStep2(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
        }

        static private void LoginStep3(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            CardInventory.getCardList(
                (handle) =>
                {
                    if (handle.isSucceed)
                    {
                        InventoryControl.Open();
                        LoginStep4(callback);
                    }
                    else
                    {
                        InventoryControl.Close();
                        LoginStepFinal(LOGIN_RESULT.Except, callback);
                    }
                });
        }

        static private void LoginStep4(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            GameControl.Update(result =>
            {
                switch (result)
                {
                    case GameControl.UPDATE_RESULT.Ok:
                        {
                            LoginStep5(callback);
                            break;
                        }
                    case GameControl.UPDATE_RESULT.Except:
                    default:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
        }

        static public bool ForceFinishIncompletePurchase
        {
            get { return 1 == PlayerPrefs.GetInt("dsfgihgt8258ywf", 0); }
            set { PlayerPrefs.SetInt("dsfgihgt8258ywf", value ? 1 : 0); }
        }

        static public int IncompletePurchaseFailedCount
        {
            get { return PlayerPrefs.GetInt("fghdj8h90j35y8", 0); }
            set { PlayerPrefs.SetInt("fghdj8h90j35y8", value); }
        }

        static private void LoginStep5(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            StoreControl.Open();

            if (false == StoreControl.IapEnabled)
            {
                LoginStep6(callback);
                return;
            }


            bool forceFinish = ForceFinishIncompletePurchase;
            ForceFinishIncompletePurchase = false;

            foreach (var data in DiamondStoreControl.Map.Values)
            {
                StoreControl.PutApiInfo(data.Sku, data.Code, Store.buyDiamondBegin, Store.buyDiamondCheck);
            }

            StoreControl.UpdateIncompleteTransaction((result, responseCode, provideList, events) =>
            {
                switch (result)
                {
                    case StoreControl.IAP_RESULT.InvalidPurchaseExcept:
                    case StoreControl.IAP_RESULT.IapUnavailableExcept:
                    case StoreControl.IAP_RESULT.Ok:
                    case StoreControl.IAP_RESULT.AlreadyReceived:
                        {
                            AddProvideList(provideList);
                            IncompletePurchaseFailedCount = 0;
                            LoginStep6(callback);
                            break;
                        }
                    default:
                        {
#if UNITY_EDITOR
                            LoginStep6(callback);
#else

                            ++IncompletePurchaseFailedCount;
                            LoginStepFinal(LOGIN_RESULT.IapExcept, callback);
#endif
                            break;
                        }
                }
            }, forceFinish);
        }


        
        static private void LoginStep6(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            //--------------------------------------------------------------------
            UserControl.UpdateMyEffects((result, list) =>
            {
                switch (result)
                {
                    case UserControl.UPDATE_MY_EFFECT_RESULT.Ok:
                        {
                            AddProvideList(list);

                            LoginStep8(callback);
                            break;
                        }
                    case UserControl.UPDATE_MY_EFFECT_RESULT.Except:
                    default:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
            //--------------------------------------------------------------------
        }

        static private void LoginStep8(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            
            LeagueWeeklyControl.GetRank(result =>
            {
                switch (result)
                {
                    case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok:
                        {
                            LoginStep9(callback);
                            break;
                        }
                    case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Except:
                    default:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
        }

        static private void LoginStep9(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            
            StoreControl.GetPurchaseEvent((result) =>
            {
                switch (result)
                {
                    case StoreControl.GET_FIRST_PURCHASE_STATUS_RESULT.Ok:
                        {
                            LoginStep10(callback);
                            break;
                        }
                    case StoreControl.GET_FIRST_PURCHASE_STATUS_RESULT.Except:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
        }

        static private void LoginStep10(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            PromotionControl.GetStatus(result =>
            {
                switch (result)
                {
                    case PromotionControl.GET_STATUS_RESULT.Ok:
                        {
                            LoginStep11(callback);
                            break;
                        }
                    case PromotionControl.GET_STATUS_RESULT.Except:
                    default:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
        }

        static private void LoginStep11(Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            StoreControl.GetBuyCount(result =>
            {
                switch (result)
                {
                    case StoreControl.GET_BUY_COUNT_RESULT.Ok:
                        {
                            LoginStepFinal(LOGIN_RESULT.Ok, callback);
                            break;
                        }
                    case StoreControl.GET_BUY_COUNT_RESULT.Except:
                        {
                            LoginStepFinal(LOGIN_RESULT.Except, callback);
                            break;
                        }
                }
            });
        }

        static private void AddProvideList(List<ProvideControl.Data> provideList)
        {
            if (null != provideList)
            {
                if (null == LoginProvideList) LoginProvideList = new List<ProvideControl.Data>();
                LoginProvideList.AddRange(provideList);
            }
        }

        static private void LoginStepFinal(LOGIN_RESULT result, Action<LOGIN_RESULT, List<ProvideControl.Data>> callback)
        {
            List<ProvideControl.Data> finalproviceList = LoginProvideList;
            LoginProvideList = null;

            SYSALIXTapjoyControl.SetUserLevel((int)LeagueWeeklyControl.LeagueClass);

            if (null != callback) callback(result, finalproviceList);
        }

        
        //-------------------------------------------------------------------
        #endregion

        #region 계정 교체
        //-------------------------------------------------------------------
        public enum CHANGE_RESULT : int
        {
            Ok,
            Duplicated,
            Failed,
            Invalid,
            Except,
        }

        /// <summary>
        /// 인증 수단 교체
        /// </summary>
        static public void ChangeAuth(AuthProvider auth, string id, string accessToken, Action<CHANGE_RESULT, List<RecentProvide>> callback)
        {
            if (false == IsAccountExists)
            {
                Debug.LogWarning("BAD_LOGIC:ACCOUNT_NOT_FOUND");
                if (null != callback) callback(CHANGE_RESULT.Except, null);
                return;
            }

            if (false == IsLoginAvailable)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
                if (null != callback) callback(CHANGE_RESULT.Except, null);
                return;
            }

            Account.changeAuthentication((handle) =>
            {
                if (handle.isSucceed)
                {

                    SYSALIXTapjoyControl.SetUserCohortVariable(2, "Regular");
                    SYSALIXTapjoyControl.TrackEvent("Login", "Regular", 1);

                    var res = JsonConvert.DeserializeObject<List<RecentProvide>>(handle.response.result.ToString());
                    
                    Auth = auth;
                    AccountCode = id;
                    LoginAccessToken = accessToken;

                    if (null != callback) callback(CHANGE_RESULT.Ok, res);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -3006:
                            {
                                if (null != callback) callback(CHANGE_RESULT.Duplicated, null);
                                break;
                            }
                        case -3002:
                            {
                                if (null != callback) callback(CHANGE_RESULT.Failed, null);
                                break;
                            }
                        case -3008:
                            {
                                if (null != callback) callback(CHANGE_RESULT.Invalid, null);
                                break;
                            }
                        default:
                            {
                                if (null != callback) callback(CHANGE_RESULT.Except, null);
                                break;
                            }
                    }
                }
            }, AuthObjectId, LoginAccessToken, auth, id, accessToken, VersionControl.TargetDevice);
        }
        //-------------------------------------------------------------------
        #endregion

        #region 계정 정보 갱신/접근 토큰 갱신
        //-------------------------------------------------------------------
        public enum UPDATE_ACCESSTOKEN_RESULT : int
        {
            Ok,
            Except,
        }

        static public void UpdateAccessToken(Action<UPDATE_ACCESSTOKEN_RESULT> callback)
        {
            if (IsAccountExists && IsLogined)
            {
                Account.login(
                    (handle, player, authObjectId) => {
                        if (handle.isSucceed)
                        {
                            AuthObjectId = authObjectId.Value;
                            CreateNow = false;
                            if (null != callback) callback(UPDATE_ACCESSTOKEN_RESULT.Ok);
                        }
                        else
                        {
                            UserControl.Close();
                            if (null != callback) callback(UPDATE_ACCESSTOKEN_RESULT.Except);
                        }
                    },
                    Auth, AccountCode, LoginAccessToken, VersionControl.TargetDevice, CreateNow, true, false);
            }
            else
            {
                if (null != callback) callback(UPDATE_ACCESSTOKEN_RESULT.Except);
            }
        }

        //-------------------------------------------------------------------
        public enum REFRESH_ACCESS_TOKEN_RESULT : int
        {
            Ok,
            Except,
        }
        static public void RefreshAccessToken(Action<REFRESH_ACCESS_TOKEN_RESULT> callback)
        {
            if (IsAccountExists && IsLogined)
            {
                Account.refreshAccessToken(handle =>
                {
                    if (handle.isSucceed)
                    {
                        if (null != callback) callback(REFRESH_ACCESS_TOKEN_RESULT.Ok);
                    }
                    else
                    {
                        UserControl.Close();
                        if (null != callback) callback(REFRESH_ACCESS_TOKEN_RESULT.Except);
                    }
                });
            }
            else
            {
                if (null != callback) callback(REFRESH_ACCESS_TOKEN_RESULT.Except);
            }
        }
        //-------------------------------------------------------------------
        #endregion

        #region 로그아웃
        //-------------------------------------------------------------------
        static public void Logout()
        {
            ClearAccount();
            SystemControl.Reset();
        }
        //-------------------------------------------------------------------
        #endregion


        #region 이메일 변경
        //-------------------------------------------------------------------
        public enum CHANGE_EMAIL_RESULT : int
        {
            Ok,
            InvalidEmail,
            InvalidPassword,
            Duplicated,
            Except,
        }

        static public void ChangeEmail(string email, string password, Action<CHANGE_EMAIL_RESULT> callback)
        {
            if (false == IsAccountExists)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
                if (null != callback) callback(CHANGE_EMAIL_RESULT.Except);
                return;
            }

            if (false == IsLoginAvailable)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
                if (null != callback) callback(CHANGE_EMAIL_RESULT.Except);
                return;
            }

            Account.changeAuthentication((handle) =>
            {
                if (handle.isSucceed)
                {
                    AccountCode = email;
                    if (null != callback) callback(CHANGE_EMAIL_RESULT.Ok);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -3002:
                            {
                                if (null != callback) callback(CHANGE_EMAIL_RESULT.InvalidPassword);
                                break;
                            }
                        case -3006:
                            {
                                if (null != callback) callback(CHANGE_EMAIL_RESULT.Duplicated);
                                break;
                            }
                        case -3008:
                            {
                                if (null != callback) callback(CHANGE_EMAIL_RESULT.InvalidEmail);
                                break;
                            }
                        default:
                            {
                                if (null != callback) callback(CHANGE_EMAIL_RESULT.Except);
                                break;
                            }
                    }
                }
            }, AuthObjectId, password, Auth, email, password, VersionControl.TargetDevice);
        }
        //-------------------------------------------------------------------
        #endregion

        public enum CHANGE_PASSWORD_RESULT : int
        {
            Ok,
            InvalidPassword,
            Except,
        }

        static public void ChangePassword(string password, string passwordNew, Action<CHANGE_PASSWORD_RESULT> callback)
        {
            if (false == IsAccountExists)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
                if (null != callback) callback(CHANGE_PASSWORD_RESULT.Except);
                return;
            }

            if (false == IsLoginAvailable)
            {
                Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
                if (null != callback) callback(CHANGE_PASSWORD_RESULT.Except);
                return;
            }

            Account.changeAuthentication((handle) =>
            {
                if (handle.isSucceed)
                {
                    LoginAccessToken = passwordNew;
                    if (null != callback) callback(CHANGE_PASSWORD_RESULT.Ok);
                }
                else
                {
                    switch (handle.code)
                    {
                        case -3002:
                            {
                                if (null != callback) callback(CHANGE_PASSWORD_RESULT.InvalidPassword);
                                break;
                            }
                        default:
                            {
                                if (null != callback) callback(CHANGE_PASSWORD_RESULT.Except);
                                break;
                            }
                    }
                }
            }, AuthObjectId, password, Auth, AccountCode, passwordNew, VersionControl.TargetDevice);
        }
        #endregion
    }
}
