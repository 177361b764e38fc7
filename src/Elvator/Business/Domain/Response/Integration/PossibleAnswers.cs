/*
 * Holds the three answer texts of a question; QuestionDef keeps it in PossibleAnswers next to its
 * Answer1Correct to Answer3Correct flags.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response.Integration
{
	public class PossibleAnswers
	{
		public PossibleAnswers ()
		{

		}

		public string Answer1 {
			get;
			set;
		}

		public string Answer2 {
			get;
			set;
		}

		public string Answer3 {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[XMLPossibleAnswers: Answer1={0}, Answer2={1}, Answer3={2}]", Answer1, Answer2, Answer3);
		}
	}
}
