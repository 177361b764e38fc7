/*
 * Disposable holder of one coupon; the full TaldeVex.Domain.Model.Coupon name avoids the
 * Elvator.UI.Coupon namespace.
 */
using System;
using TaldeVex.Domain.Model;

namespace Elvator.UI.Coupon
{
    public interface ICouponData : IDisposable
    {
        TaldeVex.Domain.Model.Coupon _coupon { get; }
    }
}
