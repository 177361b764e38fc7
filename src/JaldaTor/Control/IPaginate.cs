/*
 * Settable current page index and total page count.
 */
namespace JaldaTor.Control
{
	public interface IPaginate
	{
		int PageIndex { get; set; }
		int TotalPages { get; set; }
	}
}
