/*
 * Keeps user settings in Unity PlayerPrefs under fixed keys, so every getter reads storage on each
 * call and every setter writes at once. It also builds a per-install identifier. UUID computes
 * that identifier once per run through GetUniqueID, which saves it, so later runs read back the
 * same string.
 */
using UnityEngine;
using System;
using System.Text;
using com.quaretra.superstar.app.popup;

namespace com.quaretra.superstar.app
{
	public static class Setting
	{
		/// <summary>
		/// Bounds for Calibration; the Calibration property itself does not clamp to them.
		/// </summary>
		public const float CALI_MIN = -0.2f;
		public const float CALI_MAX = 0.2f;
		
		public static int		NoteSync		{ get { return PlayerPrefs.GetInt("setting_sync", 0); } set { PlayerPrefs.SetInt("setting_sync", value); } }
		public static int		Calibration_Old	{ get { return PlayerPrefs.GetInt("setting_cali", 0); } set { PlayerPrefs.SetInt("setting_cali", value); } }
		public static float		Calibration		{ get { return PlayerPrefs.GetFloat("setting_cali2", 0f); } set { PlayerPrefs.SetFloat("setting_cali2", value); } }
		/// <summary>
		/// Stored as the int 1 or 0; any stored value other than 1 reads as false.
		/// </summary>
		public static bool		IsLowQuality	{ get { return 1 == PlayerPrefs.GetInt("setting_lowq", 0); } set { PlayerPrefs.SetInt("setting_lowq", (true == value) ? 1 : 0); } }
		
		public static string	GetUniqueID()
		{
			string key = "setting_uuid";
			if (PlayerPrefs.HasKey(key))
			{
				return PlayerPrefs.GetString(key);
			}
			else
			{
				System.Random rnd = new System.Random();
				
				DateTime UnixEpochTime = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
				double sTime = (DateTime.UtcNow - UnixEpochTime).TotalSeconds;
				
				StringBuilder sb = new StringBuilder();
				// Joins six dash-separated parts: system language, platform, then in hex the whole
				// seconds since the reference time (Convert.ToInt32 rounds), Time.time in
				// microseconds, and two random numbers below 1000000000.
				sb.AppendFormat("{0}-{1}-{2}-{3}-{4}-{5}", Application.systemLanguage, Application.platform, string.Format("{0:X}", System.Convert.ToInt32(sTime)), string.Format("{0:X}", System.Convert.ToInt64(UnityEngine.Time.time * 1000000)), string.Format("{0:X}", rnd.Next(1000000000)), string.Format("{0:X}", rnd.Next(1000000000)));
				
				string result = sb.ToString();
				PlayerPrefs.SetString(key, result);
				// Save writes the new identifier right away rather than waiting for PlayerPrefs'
				// own flush.
				PlayerPrefs.Save();
				
				return result;
			}
		}
		
		public static bool		IsFacebookInit = false;

		private static string	UUID_ = null;
		public static string	UUID 			 
		{ 
			get 
			{ 
				if (string.IsNullOrEmpty (UUID_)) 
				{ 
					UUID_ = GetUniqueID (); 
				}
				return UUID_; 
			} 
		}

		public static int Quality
		{
			get
			{
				// Returns -1 when no quality has ever been stored.
				int storedValue = PlayerPrefs.GetInt("setting_quality", -1);
				return storedValue;
			}
			set
			{
				PlayerPrefs.SetInt("setting_quality", value);
			}
		}
	}
}
