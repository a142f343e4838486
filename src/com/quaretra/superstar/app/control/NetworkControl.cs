/*
 * Runs the network startup as a static state machine. Open resets everything, starts login and
 * API-exception handling, then starts a coroutine that first reads a version text file to get the
 * API endpoint and then checks server status through TimeControl. The coroutine polls once per
 * frame. Step one ends when Client.endpoint becomes non-empty, which happens on both success and
 * failure ("error" or "except"), and step two ends when ServerState leaves Unknwon. IsDone marks
 * that the coroutine finished, while IsValid needs State to be Complete. The class also builds
 * music-ranking URLs from the version file and refreshes time when the clocks drift apart.
 */
using UnityEngine;
using System;
using System.Collections;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.api;
using com.quaretra.superstar.client.api.request;
using com.quaretra.superstar.client.api.response;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.server.api;
using com.quaretra.superstar.server.datasheet;
using com.quaretra.superstar.server.defines;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using System.Text;

namespace com.quaretra.superstar.app.control
{
	public static class NetworkControl
	{
		public enum STATE
		{
			None = 0,
			CheckServerUrl = 1,
			CheckServerUrlFailed,
			CheckServerUrlExcept,
			CheckServerStatus,
			CheckServerStatusFailed,
			Complete,
		}

		public enum SERVER_STATE
		{
			Unknwon = 0,
			Online = 1,
			Maintenance = 2,
			TimeOut = 3,
			Updated = 4,
			Error = 5,
			Failed = 6,
		}

		public static bool			IsOpened	{ get; private set; }
		public static STATE			State { get; private set; }

		public static bool			IsDone { get; private set; }
		public static bool			IsValid { get { return STATE.Complete == State; } }

		private const string		CLASSNAME = "NetworkControl";

		/// <summary>
		/// Allowed gap, in seconds, between TimeControl.RealTime and RealTimeBySystem before
		/// CheckTimeSync acts.
		/// </summary>
		public static float					TimeSyncCheckRange = 20.0f;
		public static bool					NeedUpdateTimeControl = false;

		private static UnityEngine.Coroutine	Co_ = null;


		/// <summary>
		/// Calls Close first, so a repeated Open starts from a reset state. Close returns at once
		/// if the class was never opened. Each Open gives the coroutine a new CancellableSignal.
		/// </summary>
		public static void Open()
		{
			Close();
			IsOpened = true;

			Client.instance.stopAll();
			if( Client.instance.isPaused)
			{
				Client.instance.pause(false);
			}

			com.quaretra.superstar.client.Client.NetworkHandler.updateDisposeEnabled = true;

			LoginControl.Open();
			ApiExceptControl.Open();
			
			Co_ = CoroutineTaskManager.AddTask(OnOpen(new CancellableSignal()));
		}

		public static void Close()
		{
			if (false == IsOpened)
			{
				return;
			}
			IsOpened = false;

			State = NetworkControl.STATE.None;
			IsDone = false;
			
			if (null != Co_)
			{
				CoroutineTaskManager.RemoveTask(Co_);
			}
			Co_ = null;
			
			TimeControl.Close();
			UserControl.Close();
			ApiExceptControl.Close();

			// This reset matters because the next OnOpen waits for as long as ServerState is
			// Unknwon.
			ServerState = NetworkControl.SERVER_STATE.Unknwon;
			NeedUpdateTimeControl = false;

			Client.instance.stopAll();
		}
		
		private static IEnumerator OnOpen(CancellableSignal signal)
		{
			State = STATE.CheckServerUrl;
			CheckServerUrl();
			// The loop yields at least one frame before it tests anything, and checks for
			// cancellation after each yield.
			do
			{
				yield return 0;
				if( CancellableSignal.IsCanceled( signal))
				{
					yield break;
				}
			} while (false == ServerUrlChecked);

			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}

			// This overwrites any URL-failure State that the callback set. If the endpoint is
			// "error", CheckServerStatus sets Failed at once, so the next loop ends after one
			// frame.
			State = NetworkControl.STATE.CheckServerStatus;
			CheckServerStatus();
			do
			{
				yield return 0;
				if( CancellableSignal.IsCanceled( signal))
				{
					yield break;
				}
			} while (ServerState == NetworkControl.SERVER_STATE.Unknwon);

			if (CancellableSignal.IsCanceled(signal))
			{
				yield break;
			}

			IsDone = true;
			// Clearing Co_ keeps a later Close from trying to remove a task that has already
			// finished.
			Co_ = null;
			yield break;
		}
		
		/// <summary>
		/// This is true for any non-empty endpoint, including the "error" and "except" markers, so
		/// it means the check has finished, not that it succeeded.
		/// </summary>
		public static bool					ServerUrlChecked { get { return string.IsNullOrEmpty(Client.endpoint) == false; } }
		public static string				ServerUrlCheckError { get; private set; }
		public static System.Exception		ServerUrlCheckExcept { get; private set; }
		public static bool					ServerUrlRedirectMode { get; private set; }

		private class ServerInfo
		{
			public string api;
			public string notice;
			public int?	 sn;
		}
		public static SERVER_STATE			ServerState { get; private set; }
		public static int					 ServerStateErrCode{ get; private set; }
		public static string				 ServerStateErrHttpStatus { get; private set; }

		/// <summary>
		/// Casts the chosen server index (registered as 0 to 3 in CheckServerUrl) to SERVER_TYPE
		/// and uses it as both the redirected and the displayed server type.
		/// </summary>
		private static void SetupSelectableServerRedirection()
		{
			VersionControl.IsRedirectedServerDatas = true;
			VersionControl.RedirectedServerType = (VersionControl.SERVER_TYPE) ServerSetManager.serverValue;
			VersionControl.IsDisplayServerDatas = true;
			VersionControl.DisplayServerType = (VersionControl.SERVER_TYPE) ServerSetManager.serverValue;
		}

		/// <summary>
		/// The endpoint is cleared first so that ServerUrlChecked stays false until the
		/// version-file callback sets it.
		/// </summary>
		private static void CheckServerUrl()
		{
			Client.endpoint = null;
			ServerUrlCheckError = null;
			ServerUrlCheckExcept = null;
			ServerUrlRedirectMode = false;

			if (VersionControl.IsSelectableServer)
			{
				// With no server chosen yet (-1), four entries are registered and the next step
				// waits for the selection GUI. The coroutine keeps polling in the meantime.
				if (ServerSetManager.serverValue == -1)
				{
					ServerSetManager.AddServerSet (VersionControl.ServerCodeMap [VersionControl.SERVER_TYPE.Dev], 0);
					ServerSetManager.AddServerSet (VersionControl.ServerCodeMap [VersionControl.SERVER_TYPE.Qa], 1);
					ServerSetManager.AddServerSet (VersionControl.ServerCodeMap [VersionControl.SERVER_TYPE.Deploy], 2);
					ServerSetManager.AddServerSet (VersionControl.ServerCodeMap [VersionControl.SERVER_TYPE.Real], 3);

					ServerSetManager.OpenGUI (delegate {
						SetupSelectableServerRedirection();
						CheckServerUrl_Step2();
					});
				}
				else
				{
					SetupSelectableServerRedirection();
					CheckServerUrl_Step2();
				}
				return;
			}

			CheckServerUrl_Step2();
		}

		private static void CheckServerUrl_Step2()
		{
			StringBuilder vcTextUrlSB = new StringBuilder(128);
			// The URL is the base plus "/version/", then the server code and "/" unless the server
			// is Real, then "j_", the version, ".txt?t=" and the current milliseconds. For
			// example, version 1.2.0 on Real gives .../version/j_1.2.0.txt?t=<ms>, and the
			// timestamp makes each request URL different.
			vcTextUrlSB.Append(string.IsNullOrEmpty(ServerSetManager.serverCustomVersionURL) ? "https://resource.superstar.example" : ServerSetManager.serverCustomVersionURL).Append("/version/");
			if (VersionControl.ServerType != VersionControl.SERVER_TYPE.Real)
				vcTextUrlSB.Append(VersionControl.ServerCode).Append("/");
			SetVControlServerAddress(vcTextUrlSB.Append("j_").Append(VersionControl.VersionString).Append(".txt?t=").Append(System.TimeExtension.DateTimeToUnixTimeMs(System.DateTime.UtcNow)).ToString());
		}

		private static string musicRankingAddress = string.Empty;
		private static System.Text.StringBuilder musicRankingAddressStringBuilder = new System.Text.StringBuilder(1024);

		/// <summary>
		/// Reuses one shared builder. Setting Length back to the base address length drops the
		/// previous suffix before appending the new one. For a base of "host/rank/" and code 12
		/// with isSummary set, the result is "host/rank/12/latest_first.json?t=&lt;ms&gt;". The
		/// builder holds the base only after the version file loads; before that, the result starts
		/// with the code.
		/// </summary>
		public static string GetMusicRankingAddress(short musicCode, bool isSummary)
		{

			System.Text.StringBuilder stringBuilder = musicRankingAddressStringBuilder;
			stringBuilder.Length = musicRankingAddress.Length;
			stringBuilder.Append(musicCode).Append(isSummary ? "/latest_first.json" : "/latest.json").Append("?t=").Append(TimeControl.CurrentTimeMs);
			return stringBuilder.ToString();
		}

		private static void SetVControlServerAddress(string serverTextUrl)
		{
			WWWFile.LoadFrom_Location(
				WWWFile.TYPE.Static
				, WWWFile.Location.CreateNet(serverTextUrl, null)
				, 0
				, WWWFile.ORDER.Asap
				, (WWWFile.Result ret) =>
				{
					// On failure the endpoint is set to "error", which ends the coroutine's first
					// wait and is what CheckServerStatus tests for.
					if (false == ret.Value.IsSucceed)
					{
						Client.endpoint = "error";
						ServerUrlCheckError = ret.Value.Error;
						ServerUrlCheckExcept = ret.Value.Except;
						State = STATE.CheckServerUrlFailed;
					}
					else
					{
						try 
						{
							string sData = ret.Value.Ascii;

							string[] vControlData = sData.Split (',');
							string apiServerUrl = string.Format ("http://{0}", vControlData [0]);

							if(!string.IsNullOrEmpty(ServerSetManager.serverCustomApiURL))
							{
								Client.endpoint = ServerSetManager.serverCustomApiURL;
							}
							else
							{
								Client.endpoint = apiServerUrl;
							}
							
							int oldTermsVersion = UnityEngine.PlayerPrefs.GetInt("TermsVersion", -1);

							int serverTermsVersion;
							if (vControlData.Length < 2 || int.TryParse (vControlData [1], out serverTermsVersion) == false) 
							{
								serverTermsVersion = -1;
							} 
							
							// A missing or different stored terms version clears the acceptance
							// flag and stores the new version. If field 1 is missing or not a
							// number, -1 is stored, so the flag is cleared again on every later
							// check.
							if (oldTermsVersion == -1 || oldTermsVersion != serverTermsVersion) 
							{
								PlayerPrefs.SetString ("User_IsCheckTerms", string.Empty);
								PlayerPrefs.SetInt ("TermsVersion", serverTermsVersion);
							}

							string musicRankUrl;
							if (vControlData.Length < 3 || string.IsNullOrEmpty (musicRankUrl = vControlData[2])) 
							{
								musicRankUrl = string.Empty;
							} 
							
							if(!string.IsNullOrEmpty(ServerSetManager.serverCustomMusicRankingURL))
							{
								musicRankingAddress = ServerSetManager.serverCustomMusicRankingURL;
							}
							else
							{
								musicRankingAddress = musicRankUrl;
							}
							// The builder is reset to exactly the base address, which
							// GetMusicRankingAddress keeps as its prefix.
							musicRankingAddressStringBuilder.Length = 0;
							musicRankingAddressStringBuilder.Append(musicRankingAddress);
						}
						catch (System.Exception ex) 
						{
							// Any exception while parsing or storing sets the "except" marker,
							// which also ends the coroutine's first wait.
							Client.endpoint = "except";
							ServerUrlCheckError = "except";
							ServerUrlCheckExcept = ex;
							State = STATE.CheckServerUrlExcept;
						}
					}
				}
				);

		}

		private static void CheckServerStatus()
		{
			if ("error" == Client.endpoint)
			{
				ServerState = NetworkControl.SERVER_STATE.Failed;
				ServerStateErrHttpStatus = "vc not found";
				return;
			}

			// Set before the request starts, so the coroutine keeps waiting until the callback
			// assigns a result.
			ServerState = SERVER_STATE.Unknwon;
			TimeControl.Open((Client.NetworkHandler handle) =>
			{
				// State becomes Complete only on success, and that is what makes IsValid true.
				State = handle.isSucceed ? STATE.Complete : STATE.CheckServerStatusFailed;
				if (handle.isSucceed)
				{
					ServerState = SERVER_STATE.Online;
					if (GameControl.PlayCount > 0 || GameControl.PlayTime > 0) return;
				}
				else if (handle.isCanceled)
				{
					// A cancelled request leaves the state at Unknwon, so the coroutine keeps
					// waiting.
					ServerState = NetworkControl.SERVER_STATE.Unknwon;
				}
				else if (handle.isFailed)
				{
					ServerStateErrCode = handle.code;

					Debug.LogWarning(string.Format("ERROR:{0}", handle));
					if (Client.NetworkHandler.STATUS.FailedHttp == handle.status)
					{
						ServerState = NetworkControl.SERVER_STATE.Failed;
						ServerStateErrHttpStatus = handle.httpErrorStatus;
					}
					else if (Client.NetworkHandler.STATUS.FailedTimeout == handle.status)
					{
						ServerState = NetworkControl.SERVER_STATE.TimeOut;
					}
					else if (handle.code == -2003)
					{
						ServerState = NetworkControl.SERVER_STATE.Updated;
					}
					else
					{
						ServerState = NetworkControl.SERVER_STATE.Error;
						ServerStateErrCode = handle.code;
					}
				}
				else
				{
					ServerState = SERVER_STATE.Unknwon;
				}
			});
		}

		public static void Update()
		{
			Client.NetworkHandler.updateDispose();
		}

		/// <summary>
		/// Takes the absolute difference between TimeControl.RealTime and RealTimeBySystem. A drift
		/// of 25 s is over the default range of 20, so it triggers. In game, loading and entry
		/// scenes, or when not logged in, it only sets NeedUpdateTimeControl so that a later call
		/// retries. It returns true only when a refresh was started.
		/// </summary>
		public static bool CheckTimeSync()
		{
			if(!IsOpened) return false;

			float range = Mathf.Abs((float) (TimeControl.RealTime-TimeControl.RealTimeBySystem).TotalSeconds);
			if(TimeSyncCheckRange < range || NeedUpdateTimeControl)
			{

				if (SceneControl.SceneId == SceneControl.SCENE_TYPE.Ingame
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.IngameLoading
					|| SceneControl.SceneId == SceneControl.SCENE_TYPE.Entry)
				{
					NeedUpdateTimeControl = true;
                    return false;
				}
				else if(LoginControl.IsLogined)
				{
					// The app stays suspended and the indicator stays shown until the refresh
					// callback undoes both, whether or not the refresh succeeded. The flag is
					// cleared only on success.
					SceneControl.AppSuspend();
					LoadingIndicator.ActiveTwo();

					TimeControl.Refresh((handler)=>
						{
							if (handler.isSucceed)
							{
								NeedUpdateTimeControl = false;
							}
							
							SceneControl.AppResume();
							LoadingIndicator.CompleteTwo();
							return;
						}, false);
					
					return true;
				}
				else
				{
					NeedUpdateTimeControl = true;
                    return false;
				}
			}
			return false;
		}
	}
}
