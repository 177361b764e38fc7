/*
 * Pairs a description with an Asset. It relies on the default field serialization of
 * [Serializable] rather than implementing ISerializable.
 */
using System;
using MisaTro.Model;

namespace TaldeVex.Domain.Model {
	[Serializable]
	public class AssetItem {
		private String description;
		private Asset asset;

		public AssetItem() {
		}

		public AssetItem(String description, Asset asset) {
			this.description = description;
			this.asset = asset;
		}

		public string Description {
			get {
				return description;
			}
			set {
				description = value;
			}
		}

		public Asset Asset {
			get {
				return asset;
			}
			set {
				asset = value;
			}
		}

		public override string ToString() {
			// Prints the asset's Name rather than the asset itself, and null when no asset is set.
			return string.Format("[CarouselItem: Description={0}, Asset={1}]", Description, Asset != null ? Asset.Name : null);
		}
	}
}
