/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Elvator.Business.Domain.Model
{
	public class QuestionFormat
	{
		public QuestionFormat ()
		{
		}
	}
}
