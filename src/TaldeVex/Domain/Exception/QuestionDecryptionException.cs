/*
 * ApplicationException subtype for failed question decryption, built from a message and an
 * optional cause.
 */
using System;

namespace TaldeVex.Domain.Exception {
	public class QuestionDecryptionException : System.ApplicationException {
		public QuestionDecryptionException(string message) : base(message) {}
		public QuestionDecryptionException(string message, System.Exception inner) : base(message, inner) {}
	}
}
