/*
 * Holds one prize's description, three URL variants and an Asset, and converts them to and from
 * SerializationInfo by string keys through the ISerializable pair below. The deserializing
 * constructor reads exactly the six keys that GetObjectData writes, so both must change together
 * whenever a field is added, removed or renamed.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using MisaTro.Model;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
	[Serializable()]
	public class Prize :ISerializable
	{
        private string prizeId;
        private string prizeDescription;
        private string prizeAssetLowUrl;
        private string prizeAssetMidUrl;
        private string prizeAssetHighUrl;
        private Asset prizeAsset;
		
		public Prize ()
		{
		}
		
		/// <summary>
		/// Called by the formatter during deserialization. GetValue throws SerializationException
		/// when a key is missing, so stored data that lacks any one of these six keys cannot be
		/// read back.
		/// </summary>
		public Prize(SerializationInfo info, StreamingContext context)
        {
            // Reset the property value using the GetValue method.
            prizeId = (string)info.GetValue("prizeId", typeof(string));
			prizeDescription = (string)info.GetValue("prizeDescription", typeof(string));
            prizeAssetLowUrl = (string)info.GetValue("prizeAssetLowUrl", typeof(string));
			prizeAssetMidUrl = (string)info.GetValue("prizeAssetMidUrl", typeof(string));
			prizeAssetHighUrl = (string)info.GetValue("prizeAssetHighUrl", typeof(string));
			prizeAsset = (Asset)info.GetValue("prizeAsset", typeof(Asset));
        }
		
		public string PrizeId {
			get {
				return prizeId;
			}
			set {
				prizeId = value;
			}
		}
		
		public string PrizeDescription {
			get {
				return prizeDescription;
			}
			set {
				prizeDescription = value;
			}
		}
		
		public string PrizeAssetLowUrl {
			get {
				return prizeAssetLowUrl;
			}
			set {
				prizeAssetLowUrl = value;
			}
		}
		
		public string PrizeAssetMidUrl {
			get {
				return prizeAssetMidUrl;
			}
			set {
				prizeAssetMidUrl = value;
			}
		}
		
		public string PrizeAssetHighUrl {
			get {
				return prizeAssetHighUrl;
			}
			set {
				prizeAssetHighUrl = value;
			}
		}
		
		public Asset PrizeAsset {
			get {
				return prizeAsset;
			}
			set {
				prizeAsset = value;
			}
		}
		
		/// <summary>
		/// The key strings are the persisted names. Renaming a C# field is harmless, but changing a
		/// string here without changing the constructor breaks reading, and so does changing it in
		/// both places for data already stored under the old key.
		/// </summary>
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("prizeId", prizeId);
			info.AddValue("prizeDescription", prizeDescription);
			info.AddValue("prizeAssetLowUrl", prizeAssetLowUrl);
			info.AddValue("prizeAssetMidUrl", prizeAssetMidUrl);
			info.AddValue("prizeAssetHighUrl", prizeAssetHighUrl);
			info.AddValue("prizeAsset", prizeAsset);
		}

        /// <summary>
        /// Unset string properties print as empty text, because string.Format renders null
        /// arguments that way.
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"[Prize: PrizeId={0}, PrizeDescription={1}, PrizeAssetLowUrl={2}, PrizeAssetMidUrl={3}, PrizeAssetHighUrl={4}]", PrizeId, PrizeDescription, PrizeAssetLowUrl, PrizeAssetMidUrl, PrizeAssetHighUrl);
        }
	}
}
