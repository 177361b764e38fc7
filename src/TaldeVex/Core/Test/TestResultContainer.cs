/*
 * Carries a test's result out of its coroutine, which cannot return a value.
 */
namespace Jalnomex.Tests
{
	public class TestResultContainer
	{
		public TestResult Result { get; set; }
	}
}
