using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// Root of the additively loaded scene "IngameLoadingAsyncResources": the play atlases.
	/// Atlas 1 holds the notes, 4 the cards and 5 the HUD.
	/// </summary>
	public class IngameLoadingAsyncResources : MonoBehaviour
	{
		public UIAtlas IngameAtlas1;
		public UIAtlas IngameAtlas2;
		public UIAtlas IngameAtlas3;
		public UIAtlas IngameAtlas4;
		public UIAtlas IngameAtlas5;
		public UIAtlas IngameAtlas6;
		public UIAtlas IngameAtlas7;
	}
}
