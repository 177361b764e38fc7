/*
 * Holds the inputs and state of a coupon redemption: the basket item, the redemption key and a
 * status from the EStatus enum. The caller sets the status at construction and may change it later
 * through the public setter. Unlike the other requests here, it does not derive from BaseRequest
 * and has no ExecuteAsync.
 */
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;




namespace TaldeVex.Domain.Request
{
	public class RedeemCoupon
	{
		public class ReturnCodes : BaseRequest.ReturnCodes
		{
			public const string CampaignNotFound = "CAMPAIGN_NOT_FOUND";
			public const string ContentNotFound = "CONTENT_NOT_FOUND";
			public const string BasketItemNotFound = "BASKET_ITEM_NOT_FOUND";
			public const string AlreadRedeemed = "COUPON_REDEEMED";
		}
		
		public enum EStatus { WAITING_FOR_SERVER, ALREADY_REDEEMED, BAD_CODE, CONNECTION_FAILURE, LOGIC_FAILURE, SUCCESS }

		public RedeemCoupon(BasketItemCacheId basketItemId, string redemptionKey, EStatus status)
		{
			this.BasketItemId = basketItemId;
			this.RedemptionKey = redemptionKey;
			this.Status = status;
		}

		public EStatus Status { get; set; }
		public BasketItemCacheId BasketItemId { get; private set; }
		public string RedemptionKey {get; private set;}


	}
}
