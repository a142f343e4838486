/*
 * Holds build-time settings and version information for the app, loaded once from a JSON build
 * config. The private Config property loads the "Data/build" text resource into a BuildConfig on
 * first use, or uses defaults when that resource is missing; almost every other property reads or
 * writes that one shared object. Server selection has two override layers, redirected and display,
 * each switched on by its own flag and reset by its own Clear method. Version strings combine the
 * bundle version with build, platform, built-in, API and server details, and IsLessVersion
 * compares a required version against the bundle version.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using Newtonsoft.Json;

namespace com.quaretra.superstar.app.control
{
    public static class VersionControl
    {
        #region tapjoy key
        public const string TapjoySDKKeyAndroid_Real = "TAPJOY_SDK_KEY_ANDROID_REAL";
        public const string TapjoySDKKeyAndroid_Dev = "TAPJOY_SDK_KEY_ANDROID_DEV";
        public const string TapjoySDKKeyIOS_Real = "TAPJOY_SDK_KEY_IOS_REAL";
        public const string TapjoySDKKeyIOS_Dev = "TAPJOY_SDK_KEY_IOS_DEV";
		#endregion

		#region BuildConfig

		/// <summary>
		/// Deserialized with Json.NET from the build resource; fields missing from the JSON keep
		/// their defaults, such as versionBuiltIn = 1 and the first member of each enum.
		/// </summary>
		public class BuildConfig
		{
			public int buildNumber;
			public SERVER_TYPE serverType;
			public bool useSelectableServer;
			public Language buildLanguage;
			public Device channel;
			public bool useChannel;
            public TAPJOY_TYPE tapjoyType;
            public bool tapjoyDebugMode;
			public int versionBuiltIn = 1;

            public BuildConfig()
            {
            }

			public override string ToString()
			{
				// Indented JSON of the whole config, which makes it readable in logs.
				return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
			}
		}

		public enum SERVER_TYPE
		{
			Dev,
			Qa,
			Deploy,
			Real,
		}
        #endregion

        #region DISPLAY REDIRECT SERVER VALUES

        /// <summary>
        /// Display override: while IsDisplayServerDatas is true, DisplayServerCode reports
        /// DisplayServerType instead of the configured server.
        /// </summary>
        public static bool IsDisplayServerDatas = false;
        public static SERVER_TYPE DisplayServerType = SERVER_TYPE.Dev;

        public static void ClearDisplayRedirectServerDatas()
        {
            IsDisplayServerDatas = false;
            DisplayServerType = SERVER_TYPE.Dev;
        }

        public static string DisplayServerCode
        {
            get
            {
                // This reads Config.serverType, not ServerType, so the redirect override below
                // does not affect the displayed code.
                return IsDisplayServerDatas ? ServerCodeMap[DisplayServerType] : ServerCodeMap[Config.serverType];
            }
        }
        #endregion

        #region ServerType, ServerNumber, serverCode
        public static readonly Dictionary<SERVER_TYPE, string> ServerCodeMap = new Dictionary<SERVER_TYPE, string>()
        {
            {SERVER_TYPE.Dev,    "dev"},
            {SERVER_TYPE.Qa,     "qa"},
            {SERVER_TYPE.Deploy, "deploy"},
            {SERVER_TYPE.Real,   "real"},
        };

        /// <summary>
        /// Redirect override: while IsRedirectedServerDatas is true, ServerType returns
        /// RedirectedServerType instead of the configured server.
        /// </summary>
        public static bool IsRedirectedServerDatas = false;
        public static SERVER_TYPE RedirectedServerType = SERVER_TYPE.Dev;

        public static SERVER_TYPE ServerType
        {
            get { return IsRedirectedServerDatas ? RedirectedServerType : Config.serverType; }
            // When redirection is on, the value is stored in both places; the config's serverType
            // is updated either way.
            set
            {
                if (IsRedirectedServerDatas)
                {
                    RedirectedServerType = value;
                }
				if (value != Config.serverType)
				{
					Config.serverType = value;
				}
            }
        }

        public static string ServerCode
        {
            get { return ServerCodeMap[ServerType]; }
        }

        public static int ServerNumber
        {
            // One-based index of the enum order: Dev gives 1, Qa 2, Deploy 3 and Real 4.
            get { return (int)ServerType + 1; }
        }

        public static bool IsSelectableServer
        {
            get { return Config.useSelectableServer; }
            set { Config.useSelectableServer = value; }
        }

        public static void ClearRedirectServerDatas()
        {
            IsRedirectedServerDatas = false;
            RedirectedServerType = SERVER_TYPE.Dev;
        }
        #endregion

        #region		Language
        public static Language BuildLanguage
        {
            get { return Config.buildLanguage; }
            set 
            {
				if (value != Config.buildLanguage)
				{
					Config.buildLanguage = value;
				}
            }
        }
        #endregion

        #region VERSION - Gameflow
        /// <summary>
        /// Cached bundle version, read from SystemBridgeCS on first access.
        /// </summary>
        private static string VersionString_ = null;

        public static string VersionString
        {
            get
            {
                if (VersionString_ == null)
                {
                    VersionString_ = SystemBridgeCS.BundleVersion;
                }
                return VersionString_;
            }
        }

        public static int BuildNumber
        {
            get { return Config.buildNumber; }
            set
            {
				if (value != Config.buildNumber)
				{
					Config.buildNumber = value;
				}
            }
		}

        public static int VersionPlatform
        {
            get { return SystemBridgeCS.BundleVersionCode; }
        }

        public static int VersionBuiltIn
        {
            get { return Config.versionBuiltIn; }
            set
            {
				if (value != Config.versionBuiltIn)
				{
					Config.versionBuiltIn = value;
				}
            }
        }

        public static int VersionClientApi
        {
            get { return client.Client.apiVersion; }
        }
		public static int VersionClientAsset
        {
            get { return client.Client.assetVersion; }
        }

        /// <summary>
        /// Shared by both version-string properties; each resets its length before appending, so
        /// the returned string must be taken before the next call.
        /// </summary>
        private static StringBuilder sbVersionDetail;

        public static string VersionStringDistribution
        {
            get
            {
                if (sbVersionDetail == null)
                    sbVersionDetail = new StringBuilder(128);
                sbVersionDetail.Length = 0;
                sbVersionDetail.Append(VersionString);
                return sbVersionDetail.ToString();
            }
        }

        public static string VersionStringDevelopment
        {
            get
            {
                if (sbVersionDetail == null)
                    sbVersionDetail = new StringBuilder(32);
                sbVersionDetail.Length = 0;
                // With version "1.0.3", build 45, platform 12, built-in 1 and API 7 on the qa
                // server, the result begins "1.0.3.45.12.1.7.qa".
                sbVersionDetail.Append(VersionString).Append('.').Append(BuildNumber).Append('.').Append(VersionPlatform).Append('.').Append(VersionBuiltIn).Append('.').Append(VersionClientApi).Append('.');

                // Builds using a selectable server show "select" in place of a server code.
                if (Config.useSelectableServer)
                {
                    sbVersionDetail.Append("select");
                }
                else
                {
                    sbVersionDetail.Append(DisplayServerCode);
                }

                sbVersionDetail.Append('-').Append("tj");
                // For Tapjoy type Dev with debug mode on, the tail becomes "-tj-dev-debug".
                sbVersionDetail.Append('-').Append(ToTapjoyStr(TapjoyTypeValue));

                if (TapjoyDebug)
                {
                    sbVersionDetail.Append('-').Append("debug");
                }

                return sbVersionDetail.ToString();
            }
        }

        /// <summary>
        /// True when cutlineVersion is strictly higher than the bundle version, comparing up to
        /// three dot-separated numbers with missing parts as 0. E.g. cutline "1.2.10" against app
        /// "1.2.9": the first two parts are equal and 10 &gt; 9, so true; equal versions give
        /// false. Non-numeric parts make int.Parse throw.
        /// </summary>
        public static bool IsLessVersion(string cutlineVersion)
        {
            string[] vClient = cutlineVersion.Split('.');
            int client1 = 0 < vClient.Length ? int.Parse(vClient[0]) : 0;
            int client2 = 1 < vClient.Length ? int.Parse(vClient[1]) : 0;
            int client3 = 2 < vClient.Length ? int.Parse(vClient[2]) : 0;

            string[] vApp = VersionString.Split('.');
            int app1 = 0 < vApp.Length ? int.Parse(vApp[0]) : 0;
            int app2 = 1 < vApp.Length ? int.Parse(vApp[1]) : 0;
            int app3 = 2 < vApp.Length ? int.Parse(vApp[2]) : 0;

            if (client1 > app1)
            {
                return true;
            }
            else if (client1 == app1)
            {
                if (client2 > app2)
                {
                    return true;
                }
                else if (client2 == app2)
                {
                    if (client3 > app3)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region
        public static Device TargetDevice
        {
            get { return Device.ANDROID; }
        }
        #endregion

        #region load from config prefab
        public static bool IsLessClientVersion = false;

        /// <summary>
        /// Clears any server redirect and forces the build config to load.
        /// </summary>
        public static void Open()
        {
            ClearRedirectServerDatas();
            var config = Config;
        }

        private static BuildConfig Config_;

        private static BuildConfig Config
        {
            get
            {
                if (Config_ == null)
                {
					Config_ = __InternalLoadConfig();
                }
                return Config_;
            }
        }

        /// <summary>
        /// When the "Data/build" resource is missing, a default BuildConfig is returned instead of
        /// null.
        /// </summary>
        public static BuildConfig __InternalLoadConfig()
        {
			BuildConfig ret = null;
            var consJson = Resources.Load<TextAsset>("Data/build");        
            if(null != consJson){
                ret = JsonConvert.DeserializeObject<BuildConfig>(consJson.text);
            }else{
                ret = new BuildConfig();
            }
            return ret;
		}
		#endregion

		#region Tapjoy

		public enum TAPJOY_TYPE
		{
			None,
			Real,
			Dev,
		}

		public static TAPJOY_TYPE TapjoyTypeValue
		{
			get { return Config.tapjoyType; }
		}

		public static bool TapjoyDebug
		{
			get { return Config.tapjoyDebugMode; }
		}
        
        public static string ToTapjoyStr(TAPJOY_TYPE tjType)
        {
            // Lower-case enum name, giving "none", "real" or "dev".
            return tjType.ToString().ToLower();
        }

		#endregion
    }
}
