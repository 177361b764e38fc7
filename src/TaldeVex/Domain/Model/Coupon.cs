/*
 * Holds one consumer coupon: its code, display format, redeem state, redemption flow and a barcode
 * asset, all written to binary serialization under a version number. The Barcode getter builds the
 * asset lazily from the code through the barcode manager, and if that lookup throws it wipes the
 * code and resets the redeem state. Reading treats data without the version key as version 1, so
 * the key added in version 2 is read only when the stored version allows it.
 */
using System;
using System.Runtime.Serialization;
using TaldeVex.Core.Barcode;

namespace TaldeVex.Domain.Model {
	
	/// <summary>
	/// Consumer coupon.
	/// </summary>
	[Serializable]
    public class Coupon : ISerializable {
		/// <summary>
		/// GetObjectData writes this number first, and the deserialization constructor compares
		/// against it; a key added in a later version is read only when the stored number is at
		/// least that version.
		/// </summary>
		public const int BINARY_SERIALIZATION_VERSION = 2;
		
        private string couponCode;
        private RepresentationFormat representationFormat;
        /// <summary>
        /// Starts as ABSENT, the same value the Barcode getter restores when the code turns out to
        /// be invalid.
        /// </summary>
        private RedeemStatus redeemStatus = RedeemStatus.ABSENT;
        private MisaTro.Model.Asset barcode;

		/// <summary>
		/// Version 1 data has no redemptionFlow key, so after reading such data this field keeps
		/// the enum's zero value. The version test in the constructor does this; the attribute only
		/// matters for default field-based serialization.
		/// </summary>
		[OptionalField(VersionAdded=2)]
		private CouponRedemptionFlow _redemptionFlow;

		/// <summary>
		/// Leaves redeemStatus ABSENT and every other field at its default.
		/// </summary>
		public Coupon() {
		}
		
		public Coupon(SerializationInfo info, StreamingContext context) {
			int binSerVersion;
			try {
				// Any exception while reading this key, such as the key being absent in older
				// data, falls into the catch and is taken as version 1.
				binSerVersion = (int) info.GetValue("binarySerializationVersion",
				                                    typeof(int));
			} catch { // Before BINARY_SERIALIZATION_VERSION was introduced
				binSerVersion = 1;
			}
			if (binSerVersion >= 1) {
				this.couponCode = (string) info.GetValue("couponCode", typeof(string));
				this.representationFormat = (RepresentationFormat)
					(int) info.GetValue("representationFormat", typeof(int));
				this.redeemStatus = (RedeemStatus)
					(int) info.GetValue("redeemStatus", typeof(int));
				this.barcode = (MisaTro.Model.Asset)
					info.GetValue("barcode", typeof(MisaTro.Model.Asset));
			}
			if (binSerVersion >= 2) {
				this._redemptionFlow = (CouponRedemptionFlow)
					(int) info.GetValue("redemptionFlow", typeof(int));
			}
		}
		
		public String CouponCode {
			get { return this.couponCode; }
			set { this.couponCode = value; }
		}

        public RepresentationFormat RepresentationFormat {
            get { return this.representationFormat; }
            set { this.representationFormat = value; }
        }

		public RedeemStatus RedeemStatus {
			get { return this.redeemStatus; }
			set { this.redeemStatus = value; }
		}

        public MisaTro.Model.Asset Barcode {
            get {
                // if we have an empty reference then try to retrieve one
                // if we have a couponCode then cache a reference to it
                // if the barcode is valid return it otherwise clear the coupon state and return null
                if (!string.IsNullOrEmpty(couponCode) && barcode == null) {
                    try {
						Barcode = Core.Barcode.BarcodeManager.GetInstance(ConvertToBarcodeType(representationFormat)).GetBarcode(couponCode);										
                    } catch (System.Exception) {
						// invalid barcode, clear all outstanding states
						couponCode = null;
						// Clearing the code also stops further lookups, because the guard above
						// needs a non-empty code; later calls return the null field.
						redeemStatus = RedeemStatus.ABSENT;
                        return null;
                    }
                }
                return barcode;
            }
			set { this.barcode = value; }
        }
		
		private Core.Barcode.BarcodeType ConvertToBarcodeType(RepresentationFormat representationFormat) {
			// Plain numeric cast, so each format maps to the barcode type with the same underlying
			// integer; both enums have to keep matching values.
			return (BarcodeType) representationFormat;
		}

		public CouponRedemptionFlow RedemptionFlow {
			get { return this._redemptionFlow; }
			set { this._redemptionFlow = value; }
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("binarySerializationVersion",
			              BINARY_SERIALIZATION_VERSION, typeof(int));
			
			info.AddValue("couponCode", this.couponCode, typeof(string));
			info.AddValue("representationFormat",
			              (int) this.representationFormat, typeof(int));
			info.AddValue("redeemStatus", (int) this.redeemStatus, typeof(int));
			info.AddValue("barcode", this.barcode, typeof(MisaTro.Model.Asset));
			info.AddValue("redemptionFlow", (int) this._redemptionFlow, typeof(int));
		}

		public override string ToString() {
			// Reads the barcode field rather than the property, so formatting a coupon never
			// triggers a barcode lookup or clears its state.
			return string.Format("[Coupon: couponCode={0}, representationFormat={1}, redeemStatus={2}, barcode={3}, redemptionFlow={4}]", couponCode, representationFormat, redeemStatus, barcode, this._redemptionFlow);
		}
	}
}
