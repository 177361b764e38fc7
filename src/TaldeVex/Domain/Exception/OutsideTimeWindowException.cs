/*
 * ApplicationException subtype for actions outside a time window, built from a message and
 * optional cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class OutsideTimeWindowException : System.ApplicationException {
		
		public OutsideTimeWindowException(string message) : base(message) {}
		public OutsideTimeWindowException(string message, System.Exception inner) : base(message, inner) {}
	}
}
