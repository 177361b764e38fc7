using MisaTro.Model;
using MisaTro.Services;
using MisaTro.Control.Controller;

using MisaTro.Control.Request;

using TaldeVex.Domain.Model;
using TaldeVex.Core.Controller;

using Elvator.Business.Domain.BusinessException;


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
