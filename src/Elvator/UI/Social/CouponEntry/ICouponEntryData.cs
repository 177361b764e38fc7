/*
 * Disposable coupon entry view data: its controller and a basket item cache id.
 */
using System;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Social.CouponEntry
{
    public interface ICouponEntryData : IDisposable
    {
        CouponEntryViewController Controller { get; set; }
        BasketItemCacheId _itemId { get; set; }
    }
}
