namespace NGUI
{
	/// <summary>
	/// The virtual layout size the UI is designed for. The screen is scaled to fit its height, so the
	/// layout width follows the screen's aspect (ScreenEx) and the design width is not kept.
	/// </summary>
	public static class NGUIPosition
	{
		public static float Height { get; private set; }

		public static void Setup(float width, float height)
		{
			Height = height;
		}
	}
}
