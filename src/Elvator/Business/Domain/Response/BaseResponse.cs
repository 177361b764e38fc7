
/*
 * Base response class holding the Status shared by every response class that derives from it.
 */
namespace Elvator.Business.Domain.Response
{
	public class BaseResponse
	{
		public BaseResponse ()
		{
		}

		public Status Status {
			set;
			get;
		}

		public override string ToString(){
			return string.Format("[BaseResponse: Status={0}]", Status);
		} 
	}
}
