namespace JaldaTor.Control
{
	/// <summary>
	/// Marks a view controller whose view is shown with the tab menu.
	/// </summary>
	public interface ITabMenu
	{
	}
}
