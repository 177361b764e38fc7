/*
 * Holds a return code, description and retry period, all as text, plus answer results: an
 * AnswerCorrect flag, an int CorrectAnswer and three per-answer flags; it does not derive from
 * BaseResponse.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class Status
	{
		public Status ()
		{
		}

		public string ReturnCode {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

		public string RetryPeriod {
			get;
			set;
		}

		public bool AnswerCorrect {
			get;
			set;
		}

		/// <summary>
		/// An int here, while QuestionDef.CorrectAnswer is a string, so comparing the two needs a
		/// conversion.
		/// </summary>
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

		public override string ToString ()
		{
			return string.Format ("[Status: ReturnCode={0}, Description={1}, RetryPeriod={2}, AnswerCorrect={3}, CorrectAnswer={4}, Answer1Correct={5}, Answer2Correct={6}, Answer3Correct={7}]",
				ReturnCode, Description, RetryPeriod, AnswerCorrect, CorrectAnswer, Answer1Correct, Answer2Correct, Answer3Correct);
		}
	}
}
