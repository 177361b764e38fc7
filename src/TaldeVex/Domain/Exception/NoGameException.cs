/*
 * ApplicationException subtype signalling no game, with optional inner exception.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class NoGameException : System.ApplicationException {
		
		public NoGameException(string message) : base(message) {}
		public NoGameException(string message, System.Exception inner) : base(message, inner) {}
	}
}
