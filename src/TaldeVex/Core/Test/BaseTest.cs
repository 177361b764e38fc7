/*
 * One test of the in-app TestRunner: a coroutine that does its work and leaves its outcome in the
 * container it is given.
 */
using System.Collections;

namespace Jalnomex.Tests
{
	public abstract class BaseTest
	{
		public abstract IEnumerator Execute(TestResultContainer resultContainer);
	}
}
