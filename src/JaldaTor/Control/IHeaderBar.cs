namespace JaldaTor.Control
{
	/// <summary>
	/// Marks a view controller whose view is shown with the header bar.
	/// </summary>
	public interface IHeaderBar
	{
	}
}
