/*
 * ApplicationException subtype for payment errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class PaymentException : System.ApplicationException {
		
		public PaymentException(string message) : base(message) {}
		public PaymentException(string message, System.Exception inner) : base(message, inner) {}

	}
}
