/*
 * How a coupon is redeemed: by scanning or by keying in.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum CouponRedemptionFlow
    {
        SCANNED,
        KEYED
    }
}
