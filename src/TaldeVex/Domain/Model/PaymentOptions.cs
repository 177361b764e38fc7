/*
 * Records which payment methods are enabled (ule card, SMS, e-wallet, coupon, in-app purchase), an
 * in-app product id, and the prices and coupon balance as strings. It is a plain [Serializable]
 * holder of private fields. Clone returns an independent copy, and ToString lists every value.
 */
namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// With no ISerializable code, default binary serialization writes these private fields by
    /// name, so renaming a field stops older stored data from mapping onto it.
    /// </summary>
    [System.Serializable]
    public class PaymentOptions
    {
        private bool uleCardEnabled;
        private bool smsEnabled;
        private bool eWalletEnabled;
        private bool couponEnabled;
        private bool inAppPurchaseEnabled;
        private string inAppPurchaseProductID;
        /// <summary>
        /// The prices and the coupon balance are kept as the strings they were set to; nothing here
        /// parses or checks them.
        /// </summary>
        private string couponsBalance;
        private string uleCardPrice;
        private string smsPrice;
        private string eWalletPrice;

        #region Constructors

        public PaymentOptions()
        {
        }

        #endregion

        #region Properties

        public bool UleCardEnabled
        {
            get
            {
                return this.uleCardEnabled;
            }

            set
            {
                uleCardEnabled = value;
            }
        }

        public bool SmsEnabled
        {
            get
            {
                return this.smsEnabled;
            }

            set
            {
                smsEnabled = value;
            }
        }

        public bool EWalletEnabled
        {
            get
            {
                return this.eWalletEnabled;
            }

            set
            {
                eWalletEnabled = value;
            }
        }

        public bool CouponEnabled
        {
            get
            {
                return this.couponEnabled;
            }

            set
            {
                couponEnabled = value;
            }
        }

        public bool InAppPurchaseEnabled
        {
            get
            {
                return this.inAppPurchaseEnabled;
            }

            set
            {
                inAppPurchaseEnabled = value;
            }
        }

        public string InAppPurchaseProductID
        {
            get
            {
                return this.inAppPurchaseProductID;
            }

            set
            {
                inAppPurchaseProductID = value;
            }
        }

        public string CouponsBalance
        {
            get
            {
                return this.couponsBalance;
            }

            set
            {
                couponsBalance = value;
            }
        }

        public string UleCardPrice
        {
            get
            {
                return this.uleCardPrice;
            }

            set
            {
                uleCardPrice = value;
            }
        }

        public string SmsPrice
        {
            get
            {
                return this.smsPrice;
            }

            set
            {
                smsPrice = value;
            }
        }

        public string EWalletPrice
        {
            get
            {
                return this.eWalletPrice;
            }

            set
            {
                eWalletPrice = value;
            }
        }

        #endregion

		/// <summary>
		/// Member-wise copy of all ten properties. They are all bools and strings, so assigning a
		/// property on the copy never changes this instance.
		/// </summary>
		public PaymentOptions Clone()
		{
			return new PaymentOptions {
				CouponEnabled = this.CouponEnabled,
				UleCardEnabled = this.UleCardEnabled,
				SmsEnabled = this.SmsEnabled,
				EWalletEnabled = this.EWalletEnabled,
				InAppPurchaseEnabled = this.InAppPurchaseEnabled,
				InAppPurchaseProductID = this.InAppPurchaseProductID,
				CouponsBalance = this.CouponsBalance,
				UleCardPrice = this.UleCardPrice,
				SmsPrice = this.SmsPrice,
				EWalletPrice = this.EWalletPrice
			};
		}

		/// <summary>
		/// Formats all ten values in the order the fields are declared.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[PaymentOptions: UleCardEnabled={0}, SmsEnabled={1}, EWalletEnabled={2}, CouponEnabled={3}, InAppPurchaseEnabled={4}, InAppPurchaseProductID={5}, CouponsBalance={6}, UleCardPrice={7}, SmsPrice={8}, EWalletPrice={9}]", UleCardEnabled, SmsEnabled, EWalletEnabled, CouponEnabled, InAppPurchaseEnabled, InAppPurchaseProductID, CouponsBalance, UleCardPrice, SmsPrice, EWalletPrice);
		}
    }
}
