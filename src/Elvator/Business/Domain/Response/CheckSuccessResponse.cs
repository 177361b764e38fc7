/*
 * Response that pairs a QuestionDef with its AnswerDef on top of the inherited Status; ToString
 * prints all three, with null parts shown as empty.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class CheckSuccessResponse : BaseResponse
	{
		public CheckSuccessResponse ()
		{
		}
		
		public QuestionDef Question {
			set;
			get;
		}
		
		public AnswerDef Answer {
			set;
			get;
		}
		
		public override string ToString(){
			return string.Format("[CheckSuccessResponse: Status={0}, Question={1}, Answer={2}]", Status, Question, Answer);
		} 
	}
}
