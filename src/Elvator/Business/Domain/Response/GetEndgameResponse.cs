/*
 * Response that adds nothing to BaseResponse except its own type.
 */
namespace Elvator.Business.Domain.Response
{
	public class GetEndgameResponse : BaseResponse
	{
		public GetEndgameResponse ()
		{
		}
	}
}
