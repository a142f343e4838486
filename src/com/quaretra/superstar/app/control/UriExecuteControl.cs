/*
 * Routes app URIs to the matching popup, scene, login or web view, and reports back through an
 * optional Ok/Cancel callback. OpenUri is the single entry point: the "ss" scheme is dispatched by
 * host to a private opener, and "http"/"https" go to an in-app web view through OpenUrlSafe. Each
 * opener parses the URI query into a key/value map with UriQuery, sets any shared control state
 * the target screen reads (selected music, difficulty, inventory group), and calls the callback
 * from that screen's own completion handler. The full-image popup can chain into OpenUri again
 * through its "link" value, so one callback may be answered by a second URI.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar;
using com.quaretra.superstar.client.message.result;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view.component;
using com.quaretra.superstar.app.control.data;

namespace com.quaretra.superstar.app.control
{
    public static class UriExecuteControl
    {
        /// <summary>
        /// Result passed to OpenUri callbacks; openers that show a popup map its OK button to Ok
        /// and any other close to Cancel, while scene and shop openers always report Ok.
        /// </summary>
        public enum URI_RESULT
        {
            Ok,
            Cancel,
        }

        /// <summary>
        /// Callback may be null; every opener checks before invoking it. Hosts not listed under
        /// "ss" and unknown schemes do nothing beyond the warning below, and the callback is not
        /// called for them.
        /// </summary>
        public static void OpenUri(Uri uri, Action<URI_RESULT> callback)
        {
            switch (uri.Scheme.ToLower())
            {
                case "ss":
                    switch (uri.Host.ToLower())
                    {
                        case "popup1":
                            OpenPopup(uri.Query, callback);
                            break;
                        case "fullpopup1":
                            OpenFullPopup(uri.Query, callback);
                            break;
                        case "store":
                            OpenStorePopup(uri.Query, callback);
                            break;
                        case "signup":
                            OpenSignupPopup(uri.Query, callback);
                            break;
                        // Both hosts open the music-selection scene with the same query handling.
                        case "selectmusic":
                        case "leaguetip":
                            OpenSelectMusicScene(uri.Query, callback);
                            break;
                        case "inventory":
                            OpenInventoryScene(uri.Query, callback);
                            break;
                        case "promotion":
                            OpenPromotionPopup(uri.Query, callback);
                            break;
                        case "postbox":
                            OpenPostBoxPopup(uri.Query, callback);
                            break;
                        case "relogin":
                            Relogin(uri.Query, callback);
                            break;
                        case "wechatshare":
                            OpenWechat(uri.Query, callback);
                            break;
                        // Reloads the message list with a loading indicator; the indicator is
                        // completed whatever the result, and no callback is made on this path.
                        case "messagelist":
                            LoadingIndicator.Active();
                            MessageControl.GetMessageList(true, (MessageControl.GET_MESSAGE_LIST_RESULT result) =>
                            {
                                LoadingIndicator.Complete();
                            });
                            break;
					}
                    break;

                case "http":
                case "https":
                    // The web view opens after a 0.5 second wait, and the callback below runs as
                    // soon as that wait is scheduled rather than after the page is shown.
                    OpenUrlSafe(uri.ToString(), 0.5f);
                    if (callback != null)
                    {
                        callback(URI_RESULT.Ok);
                    }
                    break;

                default:
                    UnityEngine.Debug.LogWarning(string.Format("UNKNOWN URI:{0}", uri.ToString()));
                    break;
            }
        }

        /// <summary>
        /// Shows the loading indicator, then after delay seconds hides it and opens the URL in
        /// WebViewControl; the default delay is one second.
        /// </summary>
        public static void OpenUrlSafe(string url, float delay = 1.0f)
        {
            LoadingIndicator.Active();
			Wait.Active(delay, true, delegate(Wait.Data _) {
                LoadingIndicator.Complete();
                WebViewControl.Show(url);
            });
        }

        #region OPENER
        private static void OpenPopup(string query, Action<URI_RESULT> callback)
        {
            // The indexers below throw KeyNotFoundException if "icon", "title", "msg" or "btnok"
            // is absent from the query, so all four are required.
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);
            Popup.Params param = new Popup.Params();
            // The icon value is used as given, while the text fields go through
            // LocaleControl.TryParseString.
            param.icon = map["icon"];
            param.title = LocaleControl.TryParseString(map["title"]);
            param.message = LocaleControl.TryParseString(map["msg"]);
            param.btnOkText = LocaleControl.TryParseString(map["btnok"]);
            Popup.Open("Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
            {
                if (callback != null)
                {
                    callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
                }
            });
        }

        private static void OpenFullPopup(string query, Action<URI_RESULT> callback)
        {
            // "imageurl" is required; "file" and "link" are optional.
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);
            string url = map["imageurl"];
            // File name for the saved image is derived from the query text of the image URL
            // itself.
            string saveFilename = UriQuery.ExtractQueryText(url);

            string saveDirname, saveRelativePath;
            string fileKey;
            // With file=event01 the cache path becomes PATH_FOLDER_IMAGE +
            // "fullpop/event01.i.bytes", and the image is loaded from that file or the given
            // location; without "file" it is fetched from the network only.
            if (map.TryGetValue("file", out fileKey))
            {
                saveRelativePath = string.Format("{0}fullpop/{1}.i.bytes", AssetControl.PATH_FOLDER_IMAGE, fileKey);
            }
            else
            {
                saveRelativePath = null;
                fileKey = null;
            }

            string link;
            if (!map.TryGetValue("link", out link))
            {
                link = null;
            }

            LoadingIndicator.Active();
            WWWFile.OnResultCallback func = (ret) =>
            {
                LoadingIndicator.Complete();

                Popup.Params param = new Popup.Params();
                // A failed load still opens the popup, just with a null texture.
                param.texture = ret.Value.IsSucceed ? ret.Value.Texture : null;
                param.btnOkIsImage = true;
                param.useBtnX = true;
                Popup.Open("Popup_FullImg", param, (Popup pop, Popup.Result btn) =>
                {
                    // Drops the stored load result once the popup is answered.
                    FullPopImageSaveResult = null;

                    if (btn.isOk)
                    {
                        if (!string.IsNullOrEmpty(link))
                        {
                            // Following the link hands the same callback to the nested OpenUri, so
                            // the caller receives the linked target's result instead of Ok from
                            // this popup.
                            OpenUri(new Uri(link), callback);
                        }
                        else if (callback != null)
                        {
                            callback(URI_RESULT.Ok);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(URI_RESULT.Cancel);
                        }
                    }
                });
            };

            if (!string.IsNullOrEmpty(saveRelativePath))
            {
                FullPopImageSaveResult = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.BYTES, saveRelativePath, saveFilename, WWWFile.Location.CreateAuto(saveRelativePath, url, saveFilename), WWWFile.LOAD_OPTION.SAVE_MEMORY, WWWFile.ORDER.LAST, func);
            }
            else
            {
                FullPopImageSaveResult = WWWFile.LoadFrom_Location(WWWFile.TYPE.BYTES, WWWFile.Location.CreateNet(url), WWWFile.LOAD_OPTION.SAVE_MEMORY, WWWFile.ORDER.LAST, func);
            }
        }
        /// <summary>
        /// Load handle for the current full-image popup, assigned when loading starts and reset to
        /// null when the popup closes.
        /// </summary>
        private static WWWFile.Result FullPopImageSaveResult;

        private static void OpenStorePopup(string query, Action<URI_RESULT> callback)
        {
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);

            ShopPopup.Params param = new ShopPopup.Params();
            param.icon = LocaleControl.GetString(60101001);
            param.title = LocaleControl.GetString(60102001);
            // Default shop tab is Recommend, falling back to Cash when the recommended list is
            // empty after refreshing it.
            ShopPopup.TYPE type = ShopPopup.TYPE.Recommend;

            RecommendStoreControl.UpdateDisplayList();
            if (RecommendStoreControl.DisplayList.Count < 1)
            {
                type = ShopPopup.TYPE.Cash;
            }

            string typeName;
            // A "type" value, compared case-insensitively, overrides the default; e.g.
            // type=DiamondStore selects Cash and type=headphone selects Ticket. Values not listed
            // leave the default unchanged.
            if (map.TryGetValue("type", out typeName))
            {
                typeName = typeName.ToLower();
                switch (typeName)
                {
                    case "recommend":
                    case "recommendstore":
                    case "recommendstoredata":
                        type = ShopPopup.TYPE.Recommend;
                        break;

                    case "cash":
                    case "cashstore":
                    case "cashstoredata":
                    case "diamond":
                    case "diamondstore":
                    case "diamondstoredata":
                        type = ShopPopup.TYPE.Cash;
                        break;

                    case "gold":
                    case "goldstore":
                    case "goldstoredata":
                    case "rhythmpoint":
                    case "rhythmpointstore":
                    case "rhythmpointstoredata":
                        type = ShopPopup.TYPE.Gold;
                        break;

                    case "ticket":
                    case "ticketstore":
                    case "ticketstoredata":
                    case "playticket":
                    case "playticketstore":
                    case "playticketstoredata":
                    case "headphone":
                    case "headphonestore":
                    case "headphonestoredata":
                        type = ShopPopup.TYPE.Ticket;
                        break;

                    case "card":
                    case "cardstore":
                    case "cardstoredata":
                        type = ShopPopup.TYPE.CardPack;
                        break;

                    case "cardinvenexpand":
                    case "cardinvenexpandstore":
                    case "cardinvenexpandstoredata":
                        type = ShopPopup.TYPE.InvenExpand;
                        break;
                }
            }

            // Ok is reported from the shop's completion callback, never Cancel.
            ViewControl.OpenShop(type, () =>
            {
                if (callback != null)
                {
                    callback(URI_RESULT.Ok);
                }
            });
        }

        private static void OpenSignupPopup(string query, Action<URI_RESULT> callback)
        {
            PopupControl.OpenSignup((Popup pop, Popup.Result btn) =>
            {
                if (callback != null)
                {
                    callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
                }
            });
        }

        private static void OpenFandomPopup(string query, Action<URI_RESULT> callback)
        {

        }

        private static void OpenPromotionPopup(string query, Action<URI_RESULT> callback)
        {
            PopupControl.Promotion.Open();
        }

        private static void OpenPostBoxPopup(string query, Action<URI_RESULT> callback)
        {
            PopupControl.OpenPostBox((Popup pop, Popup.Result btn) =>
            {
                if (callback != null)
                {
                    callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
                }
            });
        }
        #endregion

        #region SCENE
        private static void OpenSelectMusicScene(string query, Action<URI_RESULT> callback)
        {
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);
            // A missing or non-numeric "music" value stores -1 as the selected music code; a valid
            // one such as music=1205 stores 1205.
            if (map != null)
            {
                string musicValue;
                if (map.TryGetValue("music", out musicValue))
                {
                    short code;
                    if (short.TryParse(musicValue, out code))
                    {
                        GameControl.NewsSelectedMusicCode = code;
                    }
                    else
                    {
                        GameControl.NewsSelectedMusicCode = -1;
                    }
                }
                else
                {
                    GameControl.NewsSelectedMusicCode = -1;
                }

                string difficultValue;
                short difficultCode;
                // Difficulty is changed only when "difficult" parses as a short; the number is
                // cast directly to Difficult.
                if (map.TryGetValue("difficult", out difficultValue) && short.TryParse(difficultValue, out difficultCode))
                {
                    GameControl.SelectedDifficult = (client.model.type.Difficult)difficultCode;
                }
            }

            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic, () =>
            {
                if (callback != null)
                {
                    callback(URI_RESULT.Ok);
                }
            });
        }

        private static void OpenInventoryScene(string query, Action<URI_RESULT> callback)
        {
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);
            string teamValue;
            short code;
            // The selected inventory group is set only when "team" exists and parses as a short;
            // otherwise the previous selection stays.
            if (map != null && map.TryGetValue("team", out teamValue) && short.TryParse(teamValue, out code))
            {
                InventoryControl.SelectedGroupCode = code;
            }

            LoadingIndicator.Active();
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory, () =>
            {
                if (callback != null)
                {
                    callback(URI_RESULT.Ok);
                }
            });
        }
        #endregion

        #region ETC
        /// <summary>
        /// Logs in again automatically; on success the player returns to the lobby, and on any
        /// other result a notice is shown and the app restarts.
        /// </summary>
        private static void Relogin(string query, Action<URI_RESULT> callback)
        {
            LoadingIndicator.Active();
            LoginControl.LoginAuto((loginResult, provideList) =>
            {
                LoadingIndicator.Complete();

                switch (loginResult)
                {
                    case LoginControl.LOGIN_RESULT.Ok:
                        // When login returns rewards, the reward queue is cleared and refilled
                        // with them, shown once, and the lobby opens only after that reward popup
                        // is closed.
                        if (provideList != null)
                        {
                            ProvideControl.Clear();
                            ProvideControl.AddRewards(provideList, string.Empty);
                            string title = LocaleControl.GetString(30121001);
                            string body = LocaleControl.GetString(30122001);
                            string okBtn = LocaleControl.GetString(30124001);
                            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, body, okBtn, null, null));
                            ProvideControl.Open(() =>
                            {
                                SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby, () =>
                                {
                                    if (callback != null)
                                    {
                                        callback(URI_RESULT.Ok);
                                    }
                                });
                            }, string.Empty);
                        }
                        else
                        {
                            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby, () =>
                            {
                                if (callback != null)
                                {
                                    callback(URI_RESULT.Ok);
                                }
                            });
                        }
                        break;

                    // Every non-Ok login result leads here; closing the notice calls Restart.Open
                    // and the callback is not invoked.
                    default:
                        {
                            Popup.Params param = new Popup.Params();
                            param.icon = LocaleControl.GetString(142101001);
                            param.title = LocaleControl.GetString(142102001);
                            param.message = LocaleControl.GetString(142103001);
                            param.btnOkText = LocaleControl.GetString(142104001);
                            Popup.Open("Popup_Notice_1Btn", param, (pop, tmp) =>
                            {
                                Restart.Open();
                            });
                        }
                        break;
                }
            });
        }

        private static void OpenWechat(string query, Action<URI_RESULT> callback)
        {
            Dictionary<string, string> map = UriQuery.ExtractKeyValues(query);
            // "imageurl" is required here as well; a missing key throws before the callback is
            // reached.
            string url = map["imageurl"];
            string saveFilename = UriQuery.ExtractQueryText(url);

            if (callback != null)
            {
                callback(URI_RESULT.Ok);
            }
        }

        #endregion
    }
}
