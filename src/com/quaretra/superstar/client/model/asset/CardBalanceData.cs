/*
 * Score and energy ranges as min and max shorts, plus cheer card point and versus bonus.
 */
namespace com.quaretra.superstar.client.model.asset {
	public class CardBalanceData : IAsset {
		public short minScore { get; set; }
		public short maxScore { get; set; }
		public short minEnergy { get; set; }
		public short maxEnergy { get; set; }
		public int cheerCardPoint { get; set; }
		public double versusBonus { get; set; }
	}
}
