/*
 * Response listing which payment methods are enabled, the in-app product id, the prices and the
 * coupon balance. Prices and CouponsBalance are kept as strings, so no number parsing or currency
 * handling happens here.
 */
namespace Elvator.Business.Domain.Response
{
	public class GetPaymentOptionsResponse : BaseResponse
	{
		public GetPaymentOptionsResponse ()
		{
		}
		
		public bool UleCardEnabled{
			get;
			set;
		}
		
		public bool SmsEnabled{
			get;
			set;
		}
		
		public bool EWalletEnabled{
			get;
			set;
		}
		
		public bool CouponEnabled{
			get;
			set;
		}
		
		public bool InAppPurchaseEnabled{
			get;
			set;
		}
		
		public string InAppPurchaseProductID{
			get;
			set;
		}
		
		public string CouponsBalance{
			get;
			set;
		}
		
		public string UleCardPrice{
			get;
			set;
		}
		
		public string SmsPrice{
			get;
			set;
		}
		
		public string EWalletPrice{
			get;
			set;
		}	

		/// <summary>
		/// Prints all ten properties under the label PaymentOptions, without Status.
		/// </summary>
		public override string ToString (){
			return string.Format("[PaymentOptions: UleCardEnabled={0}, SmsEnabled={1}, EWalletEnabled={2},CouponEnabled={3}, InAppPurchaseEnabled={4}, InAppPurchaseProductID={5}, CouponsBalance={6},UleCardPrice={7}, SmsPrice={8}, EWalletPrice={9}]", UleCardEnabled, SmsEnabled, EWalletEnabled, CouponEnabled, InAppPurchaseEnabled, InAppPurchaseProductID, CouponsBalance, UleCardPrice, SmsPrice, EWalletPrice); 
	   }

	}
}
