using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// The tutorial effects of AutoSync play, drawn in Korean or in the global language.
	/// </summary>
	public class IngameAutoSync : MonoBehaviour
	{
		public GameObject Korean;
		public GameObject Global;

		public void SetLanguage(bool isKorean)
		{
			Korean.SetActive(isKorean);
			Global.SetActive(!isKorean);
		}
	}
}
