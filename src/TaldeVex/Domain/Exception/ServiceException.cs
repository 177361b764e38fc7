/*
 * ApplicationException subtype for service errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ServiceException : System.ApplicationException {
		
		public ServiceException(string message) : base(message) {}
		public ServiceException(string message, System.Exception inner) : base(message, inner) {}
	}
}
