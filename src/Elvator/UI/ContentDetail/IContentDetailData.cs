/*
 * Backs a content detail view: its controller and content, the basket item id and BasketCom,
 * image, title and body, flags for Facebook, Twitter and reminder actions, and the item's consumed
 * state, type, status, redemption flow and name. It implements IDisposable, so whoever holds it
 * must dispose it.
 */
using System;
using UnityEngine;
using TaldeVex.Backend.Com;
using TaldeVex.Domain.Model;

namespace Elvator.UI.ContentDetail
{
    public interface IContentDetailData : IDisposable
    {
        ContentDetailViewController Controller { get; set; }
        BasketItemCacheId BasketItemId { get; }
        Content Content { get; set; }
        BasketCom bCom { get; }

        Texture2D ContentImage { get; }
        string TitleText { get; }
        string BodyText { get; }

        bool UseFacebook { get; }
        bool UseTwitter { get; }
        bool UseReminder { get; }

        bool IsConsumed { get; }
        ContentType ContentType { get; }
        BasketItemStatus Status { get; }
        CouponRedemptionFlow RedemptionFlow { get; }
        string ContentName { get; }
    }
}
