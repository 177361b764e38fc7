/*
 * Shows the skeleton the request classes in this namespace share: nested ReturnCodes and
 * RequestStatus types derived from BaseRequest's, a constructor, and an ExecuteAsync override.
 */
using MisaTro.Model;
using MisaTro.Services;


using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;



namespace TaldeVex.Domain.Request
{
	public class RequestTemplate : BaseRequest
	{
		public class ReturnCodes : BaseRequest.ReturnCodes
		{
		}

		public class RequestStatus: BaseRequest.RequestStatus {}


		public RequestTemplate ()
		{
		}

		protected override void ExecuteAsync ()
		{
		}
	}
}
