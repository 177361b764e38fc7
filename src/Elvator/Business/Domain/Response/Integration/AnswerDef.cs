/*
 * Result of an answer: whether it was correct, the CorrectAnswer number, and a correct flag for
 * each of three answers. Nothing here keeps these values consistent with one another.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class AnswerDef
	{
		public AnswerDef ()
		{
		}
		
		public bool AnswerCorrect {
			get;
			set;
		}
		
		public int CorrectAnswer {
			get;
			set;
		}
		
		public bool Answer1Correct {
			get;
			set;
		}
		
		public bool Answer2Correct {
			get;
			set;
		}
		
		public bool Answer3Correct {
			get;
			set;
		}

		public override string ToString (){
			return string.Format("[AnswerDef: AnswerCorrect={0}, CorrectAnswer={1}, Answer1Correct={2}, Answer2Correct={3}, Answer3Correct={4}]", AnswerCorrect, CorrectAnswer, Answer1Correct, Answer2Correct, Answer3Correct); 
	   }
	}
}
