namespace com.quaretra.superstar.app.view
{
	/// <summary>A view that loads something; View.IsDoneHierarchy polls IsDone.</summary>
	public interface IWaitable
	{
		bool IsDone { get; }
	}
}
