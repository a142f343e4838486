using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using com.quaretra.superstar.client.model.protocol;

namespace com.quaretra.superstar.client {
	/// <summary>
	/// The API client. A request POSTs a protocol.Request as JSON to endpoint and reads back a
	/// protocol.Response. The HTTP exchange runs in the background; the frame loop
	/// (NetworkControl.Update -> NetworkHandler.updateDispose) finishes each handler, dispatches the
	/// reply's invokes and runs the callback, so callbacks always run on the game's thread.
	/// </summary>
	public class Client {
		private const int API_VERSION = 1;
		private const float DEFAULT_TIMEOUT = 30f;
		private const string PREFS_ASSET_VERSION = "Client_AssetVersion";

		private static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		private static readonly JsonSerializerSettings readSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
		private static readonly Dictionary<string, Action<object[]>> invokeListeners = new Dictionary<string, Action<object[]>>();
		private static readonly List<NetworkHandler> handlers = new List<NetworkHandler>();
		private static bool paused = false;

		public static Client instance { get; } = new Client();

		/// <summary>API address ("http://host:port"); NetworkControl also stores "error"/"except" here.</summary>
		public static string endpoint { get; set; }
		public static string accessToken;
		public static long userObjectID;
		public static int sessionID;
		public static bool IsNewMessage;
		public static bool PassedMatchPoint;

		public static int apiVersion { get { return API_VERSION; } }

		/// <summary>Version of the installed asset tables, kept across runs.</summary>
		public static int assetVersion {
			get { return PlayerPrefs.GetInt(PREFS_ASSET_VERSION, 0); }
			set { PlayerPrefs.SetInt(PREFS_ASSET_VERSION, value); }
		}

		private Client() {
		}

		/// <summary>Adds a handler for the invokes named method that replies carry.</summary>
		public static void registInvokeListener(string method, Action<object[]> listener) {
			Action<object[]> old;
			invokeListeners.TryGetValue(method, out old);
			invokeListeners[method] = old + listener;
		}

		/// <param name="ignoreAssetBegin">true: the reply's AssetBegin/AssetEnd invokes are not dispatched.</param>
		public NetworkHandler request(Action<NetworkHandler> callback, bool ignoreAssetBegin, string className, string method, params object[] args) {
			return Add(new NetworkHandler(callback, ignoreAssetBegin, className, method, args, false));
		}

		/// <summary>Like request, but nothing is sent: the handler succeeds locally on the next frame.</summary>
		public NetworkHandler requestFake(Action<NetworkHandler> callback, bool ignoreAssetBegin, string className, string method, params object[] args) {
			return Add(new NetworkHandler(callback, ignoreAssetBegin, className, method, args, true));
		}

		private static NetworkHandler Add(NetworkHandler handle) {
			handlers.Add(handle);
			if (!paused) handle.Send();
			return handle;
		}

		/// <summary>Cancels every unfinished request; their callbacks run now with isCanceled.</summary>
		public void stopAll() {
			NetworkHandler[] all = handlers.ToArray();
			handlers.Clear();
			foreach (NetworkHandler handle in all) {
				handle.Cancel();
			}
		}

		/// <summary>While paused, no request is sent and no reply is delivered.</summary>
		public void pause(bool value) {
			paused = value;
		}

		public bool isPaused { get { return paused; } }

		/// <summary>One request: its state, its reply and its callback.</summary>
		public class NetworkHandler {
			public enum STATUS {
				None,
				Requesting,
				Succeed,
				Failed,
				FailedHttp,
				FailedTimeout,
				FailedParse,
				Canceled,
			}

			// Codes for failures that carry no server code (server codes are kept as sent).
			private const int CODE_HTTP = -1;
			private const int CODE_TIMEOUT = -2;
			private const int CODE_PARSE = -3;
			private const int CODE_CANCELED = -4;

			public static int lastErrorCode { get; private set; }

			/// <summary>false holds every reply until it is true again (set false during play).</summary>
			public static bool updateDisposeEnabled { get; set; } = true;

			public STATUS status { get; private set; }
			public int code { get; private set; }
			public string httpErrorStatus { get; private set; }
			public Response response { get; private set; }

			public bool isSucceed { get { return STATUS.Succeed == status; } }
			public bool isCanceled { get { return STATUS.Canceled == status; } }
			public bool isFailed {
				get { return STATUS.Failed == status || STATUS.FailedHttp == status || STATUS.FailedTimeout == status || STATUS.FailedParse == status; }
			}

			private readonly Action<NetworkHandler> callback;
			private readonly bool ignoreAssetBegin;
			private readonly bool fake;
			private readonly Request request;
			private float timeout = DEFAULT_TIMEOUT;
			private int retries = 0;
			private CancellationTokenSource cts;
			private Task<string> task;

			internal NetworkHandler(Action<NetworkHandler> callback, bool ignoreAssetBegin, string className, string method, object[] args, bool fake) {
				this.callback = callback;
				this.ignoreAssetBegin = ignoreAssetBegin;
				this.fake = fake;
				request = new Request { clazz = className, method = method, paramz = args ?? new object[0] };
				status = STATUS.None;
			}

			/// <summary>Time limit of the request in seconds (from now if it is under way), and how
			/// many times it is sent again after running out of time (0 or less: never).</summary>
			public NetworkHandler setTimer(float seconds, int retry) {
				timeout = seconds;
				retries = retry;
				if (cts != null && status == STATUS.Requesting) {
					cts.CancelAfter(TimeSpan.FromSeconds(seconds));
				}
				return this;
			}

			internal void Send() {
				status = STATUS.Requesting;
				if (fake) {
					return;
				}
				if (null != cts) cts.Dispose();
				cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout));
				task = Post(endpoint, JsonConvert.SerializeObject(request), cts.Token);
			}

			private static async Task<string> Post(string url, string json, CancellationToken ct) {
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) {
					throw new HttpRequestException("no api endpoint: " + url);
				}
				using (StringContent content = new StringContent(json, Encoding.UTF8, "application/json"))
				using (HttpResponseMessage res = await http.PostAsync(uri, content, ct).ConfigureAwait(false)) {
					if (!res.IsSuccessStatusCode) {
						throw new HttpRequestException((int)res.StatusCode + " " + res.ReasonPhrase);
					}
					return await res.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
				}
			}

			/// <summary>Finishes the handler once its reply is in (game thread).</summary>
			private void Poll() {
				if (paused) {
					return;
				}
				if (STATUS.None == status) {
					Send();
				}
				if (fake) {
					response = new Response();
					Finish(STATUS.Succeed, 0);
					return;
				}
				if (!task.IsCompleted) {
					return;
				}
				if (task.IsCanceled) {
					// Only the timer cancels a task that is still listed; stopAll unlists first.
					if (0 < retries) {
						retries--;
						Send();
						return;
					}
					Finish(STATUS.FailedTimeout, CODE_TIMEOUT);
				} else if (task.IsFaulted) {
					httpErrorStatus = task.Exception.GetBaseException().Message;
					Finish(STATUS.FailedHttp, CODE_HTTP);
				} else {
					Response res = null;
					try {
						res = JsonConvert.DeserializeObject<Response>(task.Result, readSettings);
					} catch (JsonException e) {
						Debug.LogWarning(string.Format("API_PARSE_EXCEPT:{0}.{1}:{2}", request.clazz, request.method, e.Message));
					}
					if (null == res) {
						Finish(STATUS.FailedParse, CODE_PARSE);
						return;
					}
					response = res;
					DispatchInvokes();
					Finish(0 <= res.code ? STATUS.Succeed : STATUS.Failed, res.code);
				}
			}

			private void DispatchInvokes() {
				if (null == response.invoke) {
					return;
				}
				foreach (Invoke invoke in response.invoke) {
					if (null == invoke || null == invoke.method) {
						continue;
					}
					if (ignoreAssetBegin && ("AssetBegin" == invoke.method || "AssetEnd" == invoke.method)) {
						continue;
					}
					Action<object[]> listener;
					if (invokeListeners.TryGetValue(invoke.method, out listener) && null != listener) {
						try {
							listener(invoke.paramz ?? new object[0]);
						} catch (Exception e) {
							Debug.LogError(string.Format("INVOKE_EXCEPT:{0}:{1}", invoke.method, e));
						}
					}
				}
			}

			internal void Cancel() {
				if (null != cts) {
					cts.Cancel();
				}
				Finish(STATUS.Canceled, CODE_CANCELED);
			}

			private void Finish(STATUS result, int resultCode) {
				handlers.Remove(this);
				status = result;
				code = resultCode;
				if (null == response) {
					// Callers read response.result on every outcome (Store.getPurchaseEvent).
					response = new Response { code = resultCode };
				}
				if (isFailed) {
					lastErrorCode = resultCode;
				}
				if (null != cts) {
					cts.Dispose();
					cts = null;
				}
				if (null == callback) {
					return;
				}
				try {
					callback(this);
				} catch (Exception e) {
					Debug.LogError(string.Format("API_CALLBACK_EXCEPT:{0}.{1}:{2}", request.clazz, request.method, e));
				}
			}

			/// <summary>Per-frame pump: finishes the handlers whose replies are in, in request order.</summary>
			public static void updateDispose() {
				if (!updateDisposeEnabled) {
					return;
				}
				foreach (NetworkHandler handle in handlers.ToArray()) {
					if (handlers.Contains(handle)) {
						handle.Poll();
					}
				}
			}

			public override string ToString() {
				return string.Format("{0}.{1} status={2} code={3} http={4}", request.clazz, request.method, status, code, httpErrorStatus);
			}
		}
	}
}
