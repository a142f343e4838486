/// <summary>
/// Switches between the normal and selected child objects so that just one of the two is active.
/// </summary>
public class SliderGroupItemObject : com.quaretra.superstar.app.view.View 
{
	public void SetSelectedState()
	{
		this.normal.SetActive(false);
		this.selected.SetActive(true);	
	}

	public void ResetState()
	{
		this.normal.SetActive(true);
		this.selected.SetActive(false);
	}

	public UnityEngine.GameObject normal;
	public UnityEngine.GameObject selected;
}
