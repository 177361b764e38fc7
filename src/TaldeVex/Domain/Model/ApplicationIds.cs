/*
 * Holds a pair of application id strings, one long and one short, and serializes them through
 * ISerializable under fixed entry names.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
	[Serializable]
	public class ApplicationIds : ISerializable {
		private string applicationId;
		private string shortApplicationId;

		public ApplicationIds() {

		}

		/// <summary>
		/// Both entries must be present in the stream, since GetValue throws when either one is
		/// missing.
		/// </summary>
		public ApplicationIds(SerializationInfo info, StreamingContext context) {
			applicationId = (string)info.GetValue("applicationId", typeof(string));
			shortApplicationId = (string)info.GetValue("shortApplicationId", typeof(string));
		}

		public String ApplicationId {
			get { return applicationId; }
			set { applicationId = value; }
		}

		public String ShortApplicationId {
			get { return shortApplicationId; }
			set { shortApplicationId = value; }
		}

		/// <summary>
		/// Writes the same two entry names that the deserializing constructor reads back.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("applicationId", applicationId, typeof(string));
			info.AddValue("shortApplicationId", shortApplicationId, typeof(string));
		}
	}
}
