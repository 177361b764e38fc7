/*
 * ApplicationException subtype for game format errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class GameFormatException : System.ApplicationException {
		
		public GameFormatException(string message) : base(message) {}
		public GameFormatException(string message, System.Exception inner) : base(message, inner) {}
	}
}
