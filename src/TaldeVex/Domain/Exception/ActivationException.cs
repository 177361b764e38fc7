/*
 * ApplicationException subtype for activation errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ActivationException : System.ApplicationException {
		public ActivationException(string message) : base(message) {}
		public ActivationException(string message, System.Exception inner) : base(message, inner) {}
	}
}
