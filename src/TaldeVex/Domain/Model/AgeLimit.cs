/*
 * Parses an age-limit string into an optional minimum and maximum age and checks a given age
 * against them. The two bounds are kept through binary serialization via ISerializable.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
	[Serializable]
	public class AgeLimit : ISerializable {
		private int? minAge;
		private int? maxAge;

		/// <summary>
		/// Accepted forms are "18+" for a minimum only, "65-" for a maximum only, "18-65" for both,
		/// and a bare positive number for a minimum. Input that is "0", empty, null or unparsable
		/// leaves both bounds null, which means no limit.
		/// </summary>
		public AgeLimit(String ageLimit) {
			if (!String.IsNullOrEmpty(ageLimit)) {
				ageLimit = ageLimit.Trim();
				try {
					if (ageLimit.Equals("0")) {
						
					} else {
						string ageValue;
						int ageInt;
						if (ageLimit.EndsWith("+")) {
							ageValue = ageLimit.Substring(0, ageLimit.Length - 1);
							if (Int32.TryParse(ageValue, out ageInt)) {
								minAge = ageInt;
							}
						} else if (ageLimit.EndsWith("-")) {
							ageValue = ageLimit.Substring(0, ageLimit.Length - 1);
							if (Int32.TryParse(ageValue, out ageInt)) {
								maxAge = ageInt;
							}
						} else if (ageLimit.Contains("-")) {
							string[] limits = ageLimit.Split('-');
							if (limits.Length == 2) {
								if (Int32.TryParse(limits[0], out ageInt)) {
									minAge = ageInt;
									if (Int32.TryParse(limits[1], out ageInt)) {
										maxAge = ageInt;
									} else {
										// A range is kept only as a whole: if the upper part fails
										// to parse, the minimum already set is cleared too.
										maxAge = null; minAge = null;
									}
								}
							}
						
						} else {
							if (Int32.TryParse(ageLimit, out ageInt) && ageInt > 0) {
								minAge = ageInt;
							}
						}


					}
				} catch (ApplicationException) {
					minAge = null; maxAge = null;
				}
			}
			// Reversed ranges are swapped, so "65-18" gives min 18 and max 65.
			if (minAge != null && maxAge != null && minAge > maxAge) {
				Int32? temp = minAge;
				minAge = maxAge;
				maxAge = temp;
			}
		}

		public AgeLimit(SerializationInfo info, StreamingContext context) {
			minAge = (Int32?) info.GetValue("minAge", typeof(Int32?));
			maxAge = (Int32?) info.GetValue("maxAge", typeof(Int32?));
		}

		public bool IsEmpty() {
			return minAge == null && maxAge == null;
		}

		/// <summary>
		/// With no bounds every age passes, even null; with any bound a null age fails. Bounds are
		/// inclusive: for "18-65", ages 18 and 65 pass and 17 fails.
		/// </summary>
		public bool Passes(int? ageToCheck) {
			if (IsEmpty()) return true;
			if (ageToCheck == null) return false;
			int age = (int) ageToCheck;
			if (minAge != null && minAge > age) return false;
			if (maxAge != null && maxAge < age) return false;
			return true;
		}

		public int? MinAge {
			get { return minAge; }
			set { minAge = value; }
		}

		public int? MaxAge {
			get { return maxAge; }
			set { maxAge = value; }
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("minAge", minAge, typeof(Int32?));
			info.AddValue("maxAge", maxAge, typeof(Int32?));
		}

		public override String ToString() {
			return string.Format("[AgeLimit: minAge={0}, maxAge={1}]", minAge == null ? "null" : minAge.ToString(),
				maxAge == null ? "null" : maxAge.ToString());
		}
	}
}
