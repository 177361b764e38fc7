/*
 * Ways a game can be paid for, including free games.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum PaymentType
    {
        Coupon,
        UleCard,
        Sms,
        EWallet,
        InApp,
        FreeGame
    }
}
