/*
 * Response carrying one QuestionDef; ToString joins Status and the question with no separator.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class GetQuestionResponse : BaseResponse
	{
		public GetQuestionResponse ()
		{
		}
		
		public QuestionDef Question {
			set;
			get;
		}
		
		public override string ToString(){
			return "GetQuestionResponse [" + Status + Question + "]"; 
		}
	}
}
