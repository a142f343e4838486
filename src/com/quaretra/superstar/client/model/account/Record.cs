/*
 * Per-music play record: high score, a nullable grade per difficulty, update time, gem stat and a
 * force-unlock flag.
 */
using Newtonsoft.Json;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.model.account {
	public class Record {

		public short musicID { get; set; }
		public int highscore { get; set; }
		public ScoreGrade? easyScoreGrade { get; set; }
		public ScoreGrade? normalScoreGrade { get; set; }
		public ScoreGrade? hardScoreGrade { get; set; }
		public long updatedAt { get; set; }
		public int gemStat { get; set; }
		public bool isForceUnlock { get; set; }

		/// <summary>
		/// Renders the whole record as indented JSON, which suits logging.
		/// </summary>
		public override string ToString() {
			return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
		}
	}
}
