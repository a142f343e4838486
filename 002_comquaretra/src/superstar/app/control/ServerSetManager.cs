using System;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Where the game chooses its server. serverValue is the picked server type (-1: none yet);
	/// the custom addresses come from the environment (SUPERSTAR_API_URL, SUPERSTAR_RANKING_URL)
	/// and, when set, replace the ones that the version text names.
	/// </summary>
	public static class ServerSetManager
	{
		private const string ENV_API_URL = "SUPERSTAR_API_URL";
		private const string ENV_RANKING_URL = "SUPERSTAR_RANKING_URL";

		private static readonly SortedDictionary<int, string> serverSets = new SortedDictionary<int, string>();

		public static int serverValue = -1;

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

		/// <summary>Shows the picker of the offered servers; picking one sets serverValue, then onChosen runs.</summary>
		public static void OpenGUI(Action onChosen)
		{
			throw new NotImplementedException("issue 8: ServerSetManager on-screen server picker");
		}
	}
}
