namespace JaldaTor.Control
{
	/// <summary>
	/// Marks a view controller drawn over the others: showing it leaves the header bar and tab menu as they are.
	/// </summary>
	public interface IOverlay
	{
	}
}
