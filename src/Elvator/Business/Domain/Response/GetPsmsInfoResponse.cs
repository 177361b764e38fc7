/*
 * Response carrying an SMS short code, keyword and message body, with no ToString of its own.
 */
namespace Elvator.Business.Domain.Response
{
	public class GetPsmsInfoResponse : BaseResponse
	{
		public GetPsmsInfoResponse ()
		{
		}
		
		public string SmsShortCode {
			set;
			get;
		}
		
		public string SmsKeyword {
			set;
			get;
		}
		
		public string SmsMessageBody {
			set;
			get;
		}
	}
}
