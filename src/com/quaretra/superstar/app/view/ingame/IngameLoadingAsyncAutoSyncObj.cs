using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// Root of the additively loaded scene "IngameLoadingAsyncAutoSyncObj": the tutorial effects of
	/// AutoSync play.
	/// </summary>
	public class IngameLoadingAsyncAutoSyncObj : MonoBehaviour
	{
		public IngameAutoSync Obj;
	}
}
