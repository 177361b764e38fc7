/*
 * Redemption outcomes; DELIVERED is 0, so it is the default value.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum RedeemStatus
    {
        DELIVERED,
        ABSENT,
        RETRY,
        ERROR,
        REDEEMED
    }
}
