/*
 * The outcome of one BaseTest: succeeded or failed, with a message saying why.
 */
namespace Jalnomex.Tests
{
	public class TestResult
	{
		public enum ResultType
		{
			SUCCEEDED,
			FAILED,
			NOT_APPLICABLE
		}

		public TestResult(bool succeeded, string message)
		{
			Success = succeeded ? ResultType.SUCCEEDED : ResultType.FAILED;
			Message = message;
		}

		public ResultType Success { get; private set; }

		public string Message { get; private set; }

		public override string ToString()
		{
			return string.Format("[TestResult: Success={0}, Message={1}]", Success, Message);
		}
	}
}
