/*
 * ApplicationException subtype for failed SMS sending, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class SendSmsException : System.ApplicationException {
		
		public SendSmsException(string message) : base(message) {}
		public SendSmsException(string message, System.Exception inner) : base(message, inner) {}
	}
}
