/*
 * ApplicationException subtype for theme errors, built from a message and optional cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class ThemeException : System.ApplicationException {
		
		public ThemeException(string message) : base(message) {}
		public ThemeException(string message, System.Exception inner) : base(message, inner) {}
	}
}
