// Stand-in for the Unity engine's uGUI (UnityEngine.UI) and event interfaces (UnityEngine.EventSystems)
// (the engine is not on this machine): called members only, nothing is drawn.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public class PointerEventData { }
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		// A graphic always carries a CanvasRenderer in the engine.
		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.Fade(alpha, duration, ignoreTimeScale); }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic { }
}
