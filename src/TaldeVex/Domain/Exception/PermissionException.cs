/*
 * ApplicationException subtype for permission errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class PermissionException : System.ApplicationException {
		
		public PermissionException(string message) : base(message) {}
		public PermissionException(string message, System.Exception inner) : base(message, inner) {}
	}
}
