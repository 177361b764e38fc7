/*
 * Outcome of a test result; Inconclusive is the zero default.
 */
namespace UnityTest
{
    public enum TestResultState
    {
        Inconclusive,
        NotRunnable,
        Skipped,
        Ignored,
        Success,
        Failure,
        Error,
        Cancelled
    }
}
