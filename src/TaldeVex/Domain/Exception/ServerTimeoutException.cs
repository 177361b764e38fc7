/*
 * ApplicationException subtype for server timeouts, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ServerTimeoutException : System.ApplicationException {
		
		public ServerTimeoutException(string message) : base(message) {}
		public ServerTimeoutException(string message, System.Exception inner) : base(message, inner) {}
	}
}
