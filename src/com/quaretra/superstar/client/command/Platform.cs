using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static com.quaretra.superstar.client.Client;
using app = com.quaretra.superstar.app;
using prefs = com.quaretra.superstar.app.preferences;
using client = com.quaretra.superstar.client;
using account = com.quaretra.superstar.client.model.account;
using asset = com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.command
{
    public class Platform : ICommand
    {
        /// <summary>
        /// Returning true accepts the received asset context, which then updates the stored asset
        /// version.
        /// </summary>
        public delegate bool OnInstallAsset(NetworkHandler handle, asset.AssetContext bundle);
        public Platform()
        {

        }

        #region platform

		/// <summary>
		/// 서버 타임스탬프를 가져온다.
		/// </summary>
		/// <param name="callback">서버로부터 서버 타임스탬프가 전달되면 불리는 Action</param>
		/// <param name="isIgnoreAsset">다운로드 요청여부</param>
        public static NetworkHandler getTimestamp(Action<NetworkHandler, long> callback, bool isIgnoreAsset = false)
        {
			return client.request (delegate (NetworkHandler handle) {

				long serverTimestamp = 0L;

				if(handle.isSucceed) {

					// The timestamp arrives as a raw JSON value, and the cast assumes an integer.
					serverTimestamp = (long) handle.response.result;
				}

				if(callback != null) {

					callback (handle, serverTimestamp);
				}
			}, isIgnoreAsset, "Platform", "getTimestamp");
        }

		/// <summary>
		/// 클라이언트가 보유하고 있는 에셋 번들의 버전을 전달하여 갱신할 에셋 내역을 서버로부터 전달 받는다.
		/// </summary>
		/// <param name="callback">서버로부터 에셋 리스트가 전달되면 불리는 Action</param>
		/// <param name="clientAssetBundleVersion">클라이언트에 적용된 AssetBundle 버전</param>
		public static NetworkHandler checkAssetBundle(OnInstallAsset callback, int clientAssetBundleVersion = -1)
        {
			// -1 is a sentinel meaning "use the version stored in Client.assetVersion".
			if(clientAssetBundleVersion == -1) {

				clientAssetBundleVersion = Client.assetVersion;
			}

			return client.request (delegate (NetworkHandler handle) {

				asset.AssetContext result = null;
				if(handle.isSucceed && handle.response.result != null) {	// 함께 전달된 에셋이 있을경우

					JObject _object = (JObject)handle.response.result;

					result = _object.ToObject<asset.AssetContext>();
				}

				// The version is advanced only when a callback exists, returns true and a context
				// was received; a null callback leaves the version unchanged.
				if(callback != null && callback (handle, result) && result != null) {

					Client.assetVersion = result.version;
				}
			}, true, "Platform", "checkAssetBundle", clientAssetBundleVersion);
        }
        #endregion
    }
}
