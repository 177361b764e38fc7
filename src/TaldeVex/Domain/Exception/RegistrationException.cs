/*
 * ApplicationException subtype for registration errors, constructed from a message and optionally
 * a cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class RegistrationException : System.ApplicationException {
		
		public RegistrationException(string message) : base(message) {}
		public RegistrationException(string message, System.Exception inner) : base(message, inner) {}
	}
}
