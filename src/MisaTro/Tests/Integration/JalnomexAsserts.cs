/*
 * Minimal integration-test assertions: each check reduces to That, which throws
 * IntegrationTestFailedException with no message when its condition is false and does nothing
 * otherwise.
 */
using System;

namespace MisaTro.Tests.Integration
{	
	public class IntegrationTestFailedException : Exception {
		public IntegrationTestFailedException() { 
		}
	}

	public static class Assert
	{
		public static void That(bool condition) {
			if (!condition) {
				throw new IntegrationTestFailedException();
			}
		}
	    
		public static void IsNullOrEmpty (string str)
        {
			That (string.IsNullOrEmpty (str));
        }

        public static void IsNotNullOrEmpty (string str)
        {
			That (!string.IsNullOrEmpty (str));
        }
    }
}
