/*
 * ApplicationException subtype for failures joining a game, with optional inner exception.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class JoinGameException : System.ApplicationException {
		public JoinGameException(string message) : base(message) {}
		public JoinGameException(string message, System.Exception inner) : base(message, inner) {}
	}
}
