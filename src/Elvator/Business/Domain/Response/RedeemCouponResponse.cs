/*
 * Adds one BasketItemDef to BaseResponse; ToString nests the item's own text, printing it empty
 * when null.
 */
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Domain.Response
{
	public class RedeemCouponResponse : BaseResponse
	{
		public RedeemCouponResponse ()
		{
		}

		public BasketItemDef BasketItem {
			get;
			set;
		}

		public override string ToString ()
		{
			return string.Format ("[RedeemCouponResponse: basketItem={0}]", BasketItem);
		}
	}
}
