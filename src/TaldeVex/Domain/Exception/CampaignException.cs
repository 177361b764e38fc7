/*
 * ApplicationException subtype for campaign errors, constructed from a message and optionally a
 * cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class CampaignException : System.ApplicationException {
		public CampaignException(string message) : base(message) {}
		public CampaignException(string message, System.Exception inner) : base(message, inner) {}
	}
}
