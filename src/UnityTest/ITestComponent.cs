/*
 * An integration test node, either a test or a group, with enabling, a timeout, expected
 * exceptions, and ignore and platform-exclusion checks. It is comparable, so components can be
 * sorted.
 */
using System;
using UnityEngine;

namespace UnityTest
{
	public interface ITestComponent : IComparable<ITestComponent>
	{
		void EnableTest(bool enable);
		bool IsTestGroup();
		GameObject gameObject { get; }
		string Name { get; }
		ITestComponent GetTestGroup();
		bool IsExceptionExpected(string exceptionType);
		bool ShouldSucceedOnException();
		double GetTimeout();
		bool IsIgnored();
		bool ShouldSucceedOnAssertions();
		bool IsExludedOnThisPlatform();
	}
}
