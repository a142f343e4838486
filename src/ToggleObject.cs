/// <summary>
/// Shows up when not toggled and down when toggled, and skips whichever object is unassigned.
/// </summary>
public class ToggleObject : com.quaretra.superstar.app.view.View 
{
	public void SetToggleState(System.Boolean isToggle)
	{
		if (null != up)
		{
			up.SetActive(!isToggle);
		}

		if (null != down)
		{
			down.SetActive(isToggle);
		}
	}
	public UnityEngine.GameObject up;
	public UnityEngine.GameObject down;
}
