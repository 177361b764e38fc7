/*
 * ApplicationException subtype for blackout errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class BlackoutException : System.ApplicationException {
		
		public BlackoutException(string message) : base(message) {}
		public BlackoutException(string message, System.Exception inner) : base(message, inner) {}
	}
}
