/*
 * An item listable in the basket: key, icon, status, sub-item count, read flag, and unlock,
 * unblock and expiry times.
 */
using System;
using MisaTro.Model;

namespace TaldeVex.Domain.Model
{
    public interface IBasketListable
    {
        string Key { get; }
        Asset Icon { get; }
        BasketItemStatus Status { get; }
        int SubItemCount { get; }
        DateTime UnlockTime { get; }
        DateTime UnblockTime { get; }
        DateTime ExpireTime { get; }
        bool Read { get; }
    }
}
