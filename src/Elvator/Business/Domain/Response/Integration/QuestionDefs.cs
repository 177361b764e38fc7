/*
 * Wraps a list of QuestionDef entries; ToString joins their texts with no separator and returns an
 * empty string when the list is null.
 */
using System.Collections.Generic;

namespace Elvator.Business.Domain.Response.Integration
{
	public class QuestionDefs
	{
		public QuestionDefs ()
		{
		}

		public List<QuestionDef> Question {
			get;
			set;
		}

		public override string ToString ()
		{
			System.Text.StringBuilder sb = new  System.Text.StringBuilder ();
			
			if (Question != null) {
				foreach (QuestionDef commonWrapper in Question) {
					sb.Append (commonWrapper);
				}
			}
			
			return sb.ToString();
		}
	}
}
