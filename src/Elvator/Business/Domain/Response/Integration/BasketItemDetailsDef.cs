/*
 * Details of one basket entry: status, trigger, expiry and deletion, coupon data, lock and
 * consumed flags, score and metadata. Dates, score and status are kept as strings, so nothing here
 * parses them.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class BasketItemDetailsDef
	{
		public BasketItemDetailsDef (){
		}
		
		public string Status {
			set;
			get;
		}

		public string TriggerTime {
			set;
			get;
		}

		public long TriggerId {
			set;
			get;
		}

		public string ExpiryDate {
			set;
			get;
		}

		public string DeletionDate {
			set;
			get;
		}

		public bool VStatus {
			set;
			get;
		}

		public bool DelStatus {
			set;
			get;
		}

		public bool Coupon {
			set;
			get;
		}		
		public string CouponCode {
			set;
			get;
		}
		
		public bool Lock {
			set;
			get;
		}

		public bool Consumed {
			set;
			get;
		}
		
		public string SerialNo {
			set;
			get;
		}
		
		public string CouponStatus {
			set;
			get;
		}

		public string ContentSetId {
			set;
			get;
		}

		public string Score {
			set;
			get;
		}

		public string Metadata { 
			set;
			get;
		}

		/// <summary>
		/// Prints every property except ContentSetId.
		/// </summary>
		public override string ToString (){
			return string.Format("[BasketItemDetailsDef: status={0}, triggerTime={1}, triggerId={2}, expiryDate={3}, deletionDate={4},vStatus={5}, delStatus={6}, coupon={7}, couponCode={8}, lock={9}, consumed={10}, serialNo={11},couponStatus={12}, score={13}, metadata={14}]", Status, TriggerTime, TriggerId, ExpiryDate, DeletionDate, VStatus, DelStatus, Coupon, CouponCode, Lock, Consumed, SerialNo, CouponStatus, Score, Metadata); 
	   }

		/// <summary>
		/// Constant strings for coupon states; CouponStatus is a plain string, so nothing here
		/// limits it to these three values.
		/// </summary>
		public class CouponStatusValues{
			public const string ABSENT = "ABSENT";
			public const string REDEEMED = "REDEEMED";
			public const string DELIVERED = "DELIVERED";
		}
	}
}
