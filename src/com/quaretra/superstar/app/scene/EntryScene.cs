/*
 * Runs the startup scene as a chain of states: Ready, then Play, Wait and Complete. Each step
 * registers a per-frame StateTask that moves to the next state once its condition holds. Ready
 * waits 0.3 s. Play waits for the view to clear Play. Wait shows the title movie and waits for
 * emblems and the network. Complete opens the title scene or shows a failure popup or retries.
 */
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using UnityEngine;

namespace com.quaretra.superstar.app.scene
{
	public class EntryScene : Scene
	{
		public enum STATE
		{
			None,
			Ready,
			Play,
			Wait,
			Complete,
		}

		EntryView MainView;

		float ReadyWaitDelay = 0.3F;
		float ReadyStart;
		bool bRetry;

		protected override void OnOpen()
		{
			MainView = (EntryView)MainViewComponent;
			SleepTimeoutWrapper.SetNeverSleep();
			GamePanels.Instance.ResetAll();
			GameControl.IsSkipTitleLoading = false;
			// Emblems are built when the view raises CreatedEmblem, and the build is canceled once
			// the scene closes.
			MainView.AddEvent((int)EntryView.EventID.CreatedEmblem, (int evt, GameObject go) =>
			{
				EmblemInfo.BuildEmblemsRuntime(new CancellableSignal(() => !IsOpened));
			});
			SetStateReady();
			SceneControl.IsEnableBackButton = false;
		}

		protected override void OnClose()
		{
			MainView = null;
			SceneControl.IsUpdateGC = true;
		}
		protected override void OnBack()
		{
			ViewControl.OpenExitPopup();
		}

		void SetStateReady()
		{
			SetState((int)STATE.Ready);
			ReadyWaitDelay = 0.3F;
			ReadyStart = Time.time;
			StateTask(delegate ()
			{
				float time = Time.time - ReadyStart;
				if (ReadyWaitDelay <= time)
				{
					SetStatePlay();
				}
			});
		}
		void SetStatePlay()
		{
			SetState((int)STATE.Play);
			MainView.Play = true;
			StateTask(delegate ()
			{
				if (!MainView.Play)
				{
					SetStateWait();
				}
			});
		}

		void SetStateWait()
		{
			SetState((int)STATE.Wait);

			GamePanels body = GamePanels.Instance;

			body.RearPanel.Show();
			body.Movie.Open((int)ViewControl.GetMovieType(SceneControl.SCENE_TYPE.Title), true);
			body.Movie.Show();

			MainView.bg.SetActive(false);

			StateTask(delegate ()
			{
				if (IsAllCompleted)
				{
					SetStateComplete();
				}
			});
		}

		bool IsAllCompleted
		{
			get
			{
				return EmblemInfo.IsLoaded && NetworkControl.IsDone;
			}
		}

		/// <summary>
		/// With a connection, the first pass with no specific server state waits 1 s, sets bRetry
		/// and runs again. A later pass with bRetry set shows the not-connected popup. On OK it
		/// reopens the network, clears bRetry and retries after 1 s; otherwise the app quits.
		/// </summary>
		void SetStateComplete()
		{
			SetState((int)STATE.Complete);
			if (NetworkControl.IsValid)
			{
				SetStateOpenScene(SceneControl.SCENE_TYPE.Title, delegate ()
				{

				});
			}
			else
			{
				if (Application.internetReachability != NetworkReachability.NotReachable
					&& !bRetry)
				{
					switch (NetworkControl.ServerState)
					{
						case NetworkControl.SERVER_STATE.Maintenance:
							ViewControl.OpenServerMainternancePopup((_, btn) =>
							{
								SystemControl.Quit();
							});
							break;
						case NetworkControl.SERVER_STATE.Failed:
							ViewControl.OpenHttpIrreducibleErrorPopup(NetworkControl.ServerStateErrHttpStatus, (_, btn) =>
							{
								SystemControl.Quit();
							});
							break;
						case NetworkControl.SERVER_STATE.TimeOut:
						case NetworkControl.SERVER_STATE.Error:
							ViewControl.OpenNetworkIrreducibleFailedPopup(NetworkControl.ServerStateErrCode, (_, btn) =>
							{
								SystemControl.Reset();
							});
							break;
						case NetworkControl.SERVER_STATE.Updated:
							ViewControl.OpenClientUpdatedPopup();
							break;
						default:
							LoadingIndicator.Active();
							Wait.Active(1F, true, delegate (Wait.Data _)
							{
								bRetry = true;
								LoadingIndicator.Complete();
								SetStateComplete();
							});
							break;
					}
				}
				else
				{
					ViewControl.OpenNetworkNotConnectedPopup((_, btn) =>
					{
						if (btn.isOk)
						{
							NetworkControl.Open();
							LoadingIndicator.Active();
							Wait.Active(1F, true, delegate (Wait.Data wd)
							{
								bRetry = false;
								LoadingIndicator.Complete();
								SetStateComplete();
							});
						}
						else
						{
							Application.Quit();
						}
					});
				}
			}
		}
	}
}
