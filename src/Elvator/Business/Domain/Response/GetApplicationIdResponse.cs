/*
 * Response carrying a full and a short application id as strings; ToString joins both, prints null
 * ones as empty and leaves out Status.
 */
using System;

namespace Elvator.Business.Domain.Response
{
	public class GetApplicationIdResponse : BaseResponse
	{
		public GetApplicationIdResponse ()
		{
		}

		public string ApplicationId {
			set;
			get;
		}
		
		public string ShortApplicationId {
			set;
			get;
		}
		
		public override string ToString ()
		{
			return "GetApplicationIdResponse [applicationId=" + ApplicationId + ", shortApplicationId=" + ShortApplicationId + "]";
		}
	}
}
