/*
 * Table row of thirty value-and-price pairs: each double property X has a matching int property
 * XPrice. The letters R, S, A, B and C head the series; R runs 1 to 10, the others 1 to 5. No code
 * here picks a pair, so any lookup by name must match these spellings exactly.
 */
namespace com.quaretra.superstar.client.model.asset {
	public class CardIntensifyData : IAsset {
		/// <summary>
		/// R series: ten pairs, R1 through R10, the only series past 5.
		/// </summary>
		public double R1 { get; set; }
		public int R1Price { get; set; }
		public double R2 { get; set; }
		public int R2Price { get; set; }
		public double R3 { get; set; }
		public int R3Price { get; set; }
		public double R4 { get; set; }
		public int R4Price { get; set; }
		public double R5 { get; set; }
		public int R5Price { get; set; }
		public double R6 { get; set; }
		public int R6Price { get; set; }
		public double R7 { get; set; }
		public int R7Price { get; set; }
		public double R8 { get; set; }
		public int R8Price { get; set; }
		public double R9 { get; set; }
		public int R9Price { get; set; }
		public double R10 { get; set; }
		public int R10Price { get; set; }

		/// <summary>
		/// S series: five pairs, S1 to S5.
		/// </summary>
		public double S1 { get; set; }
		public int S1Price { get; set; }
		public double S2 { get; set; }
		public int S2Price { get; set; }
		public double S3 { get; set; }
		public int S3Price { get; set; }
		public double S4 { get; set; }
		public int S4Price { get; set; }
		public double S5 { get; set; }
		public int S5Price { get; set; }

		/// <summary>
		/// A series: five pairs, A1 to A5.
		/// </summary>
		public double A1 { get; set; }
		public int A1Price { get; set; }
		public double A2 { get; set; }
		public int A2Price { get; set; }
		public double A3 { get; set; }
		public int A3Price { get; set; }
		public double A4 { get; set; }
		public int A4Price { get; set; }
		public double A5 { get; set; }
		public int A5Price { get; set; }

		/// <summary>
		/// B series: five pairs, B1 to B5.
		/// </summary>
		public double B1 { get; set; }
		public int B1Price { get; set; }
		public double B2 { get; set; }
		public int B2Price { get; set; }
		public double B3 { get; set; }
		public int B3Price { get; set; }
		public double B4 { get; set; }
		public int B4Price { get; set; }
		public double B5 { get; set; }
		public int B5Price { get; set; }

		/// <summary>
		/// C series: five pairs, C1 to C5.
		/// </summary>
		public double C1 { get; set; }
		public int C1Price { get; set; }
		public double C2 { get; set; }
		public int C2Price { get; set; }
		public double C3 { get; set; }
		public int C3Price { get; set; }
		public double C4 { get; set; }
		public int C4Price { get; set; }
		public double C5 { get; set; }
		public int C5Price { get; set; }
	}
}
