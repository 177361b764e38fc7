// Stand-in for Unity Test Tools' IntegrationTest (Pass/Fail of the test on a GameObject) and UnityTest.TestResult.
// The outcome is kept per GameObject in IntegrationTest.Results and announced by IntegrationTest.TestFinished,
// which a host or test reads in place of the editor's test runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTest
{
	public class TestResult
	{
		public TestResult(GameObject go, bool isSuccess, string message)
		{
			GameObject = go;
			Name = go ? go.name : null;
			IsSuccess = isSuccess;
			Message = message;
		}

		public GameObject GameObject { get; private set; }
		public string Name { get; private set; }
		public bool IsSuccess { get; private set; }
		public string Message { get; private set; }
	}
}

public static class IntegrationTest
{
	public static readonly Dictionary<GameObject, UnityTest.TestResult> Results = new Dictionary<GameObject, UnityTest.TestResult>();
	public static event Action<UnityTest.TestResult> TestFinished;

	public static void Pass(GameObject go) { Finish(go, true, null); }
	public static void Fail(GameObject go) { Finish(go, false, null); }
	public static void Fail(GameObject go, string reason) { Finish(go, false, reason); }

	static void Finish(GameObject go, bool success, string message)
	{
		var result = new UnityTest.TestResult(go, success, message);
		if ((object)go != null) lock (Results) Results[go] = result;
		UnityEngine.Debug.Log("IntegrationTest " + (success ? "Pass" : "Fail") + ": " + result.Name + (message != null ? " (" + message + ")" : ""));
		if (TestFinished != null) TestFinished(result);
	}
}
