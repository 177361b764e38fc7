/*
 * ApplicationException subtype raised when an application id is not found, optionally wrapping a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ApplicationIdNotFoundException : System.ApplicationException {
		public ApplicationIdNotFoundException(string message) : base(message) {}
		public ApplicationIdNotFoundException(string message, System.Exception inner) : base(message, inner) {}
	}
}
