/*
 * ApplicationException subtype for analytics errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class AnalyticsException : System.ApplicationException {
		
		public AnalyticsException(string message) : base(message) {}
		public AnalyticsException(string message, System.Exception inner) : base(message, inner) {}
	}
}
