/*
 * ApplicationException subtype for server errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ServerErrorException : System.ApplicationException {
		
		public ServerErrorException(string message) : base(message) {}
		public ServerErrorException(string message, System.Exception inner) : base(message, inner) {}

	}
}
