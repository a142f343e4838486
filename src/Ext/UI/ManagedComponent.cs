namespace Ext.Unity3D
{
	/// <summary>Base of the maker's engine components (ButtonClickEffect); adds nothing its users call.</summary>
	public abstract class ManagedComponent : UnityEngine.MonoBehaviour
	{
	}
}
