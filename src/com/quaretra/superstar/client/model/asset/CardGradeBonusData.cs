/*
 * Ability value and grade value, with optional min and max grade values.
 */
namespace com.quaretra.superstar.client.model.asset {
	public class CardGradeBonusData : IAsset {
		public int abilityValue { get; set; }
		public float gradeValue { get; set; }
		public float? minGradeValue { get; set; }
		public float? maxGradeValue { get; set; }
	}
}
