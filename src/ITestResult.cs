/*
 * Read-only record of one test's outcome: state, message, timing, names and stack trace.
 */
using UnityEngine;
using UnityTest;

public interface ITestResult
{
	TestResultState ResultState { get; }
	string Message { get; }
	bool Executed { get; }
	string Name { get; }
	string FullName { get; }
	bool IsSuccess { get; }
	double Duration { get; }
	string StackTrace { get; }

}
