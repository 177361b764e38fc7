/*
 * ApplicationException subtype for time-outs, constructed from a message and optionally a cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class TimeOutException : System.ApplicationException {
		
		public TimeOutException(string message) : base(message) {}
		public TimeOutException(string message, System.Exception inner) : base(message, inner) {}
	

	}
}
