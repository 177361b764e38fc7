/*
 * Holds a theme id and a map from asset keys to values. When asked for a value, it follows values
 * that point to other keys. Both the id and the map are written and read through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model {
	[Serializable]
	public class AppTheme : ISerializable {
		private String themeId;
		/// <summary>
		/// Starts as an empty dictionary for the id-only constructor. The two-argument constructor
		/// replaces it with the caller's dictionary, which may be null.
		/// </summary>
		private readonly Dictionary<String, String> assetsValues = new Dictionary<string, string>();

		public AppTheme(String themeId, Dictionary<String, String> assetsValues) {
			this.themeId = themeId;
			this.assetsValues = assetsValues;
		}

		public AppTheme(String themeId) {
			this.themeId = themeId;
		}

		public AppTheme(SerializationInfo info, StreamingContext context) {
			themeId = (string)info.GetValue("themeId", typeof(string));
			// Scanning the entries instead of calling GetValue means that a missing or null
			// assetsValues entry leaves the empty dictionary in place.
			foreach (SerializationEntry entry in info) {
				if (entry.Name == "assetsValues" && entry.Value != null) {
					assetsValues = (Dictionary<String, String>)entry.Value;
				}
			}
		}

		public String ThemeId {
			get { return themeId; }
		}

		public string GetAssetValue(String assetKey) {
			if (assetsValues == null || string.IsNullOrEmpty(assetKey)) return null;
			String value = null;
			assetsValues.TryGetValue(assetKey, out value);
			// A value starting with '#' names another key. All leading '#' are stripped and that
			// key is looked up in turn, so with a mapped to "#b" and b to "red", key a returns
			// "red".
			if (value != null && value.StartsWith("#")) {
				return GetAssetValue(value.TrimStart('#'));
			}
			return value;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("themeId", themeId, typeof(string));
			info.AddValue("assetsValues", assetsValues, typeof(Dictionary<String, String>));
		}

		public override string ToString() {
			return string.Format("[AppTheme: ThemeId={0}]", themeId);
		}
	}
}
