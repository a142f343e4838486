using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Where the game chooses its server. serverValue is the picked server type (-1: none yet).
	/// GAME_SERVER_URL (e.g. http://127.0.0.1:8080) makes the version text come from that host in
	/// place of the address in NetworkControl; the version text names the API and ranking hosts,
	/// unless SUPERSTAR_API_URL / SUPERSTAR_RANKING_URL replace them.
	/// </summary>
	public static class ServerSetManager
	{
		private const string ENV_VERSION_URL = "GAME_SERVER_URL";
		private const string ENV_API_URL = "SUPERSTAR_API_URL";
		private const string ENV_RANKING_URL = "SUPERSTAR_RANKING_URL";

		private static readonly SortedDictionary<int, string> serverSets = new SortedDictionary<int, string>();

		public static int serverValue = -1;

		public static string serverCustomVersionURL
		{
			get { return Environment.GetEnvironmentVariable(ENV_VERSION_URL); }
		}

		public static string serverCustomApiURL
		{
			get { return Environment.GetEnvironmentVariable(ENV_API_URL); }
		}

		public static string serverCustomMusicRankingURL
		{
			get { return Environment.GetEnvironmentVariable(ENV_RANKING_URL); }
		}

		/// <summary>Offers a server (its code, e.g. "dev") under the value that picking it sets.</summary>
		public static void AddServerSet(string serverCode, int index)
		{
			serverSets[index] = serverCode;
		}

		/// <summary>
		/// Shows the picker: an object "ServerSetManager" with one button per offered server, named
		/// after its code. Tapping one sets serverValue, removes the picker and runs onChosen.
		/// </summary>
		public static void OpenGUI(Action onChosen)
		{
			GameObject gui = new GameObject("ServerSetManager");
			foreach (KeyValuePair<int, string> set in serverSets)
			{
				GameObject button = new GameObject(set.Value);
				button.transform.parent = gui.transform;
				button.AddComponent<UILabel>().text = set.Value;
				Choice choice = button.AddComponent<Choice>();
				choice.value = set.Key;
				choice.onChosen = onChosen;
			}
		}

		class Choice : MonoBehaviour
		{
			public int value;
			public Action onChosen;

			void OnClick()
			{
				serverValue = value;
				Destroy(transform.parent.gameObject);
				if (null != onChosen)
					onChosen();
			}
		}
	}
}
