/*
 * Holds one basket item: its cache key, its content, the server's dates and flags and its sync
 * state. It shows these to basket lists through IBasketListable, where the time of entry serves as
 * the unlock time. SortBasketItems gives the order of items within a bag.
 */
using System;
using System.Collections.Generic;
using MisaTro.Model;

namespace TaldeVex.Domain.Model
{
    /// <summary>
    /// An item of the player's basket: a content unlocked by a trigger, with its state on the server.
    /// </summary>
    [Serializable]
    public class BasketItem : IBasketListable
    {
        /// <summary>
        /// A new item starts NEW and SYNCHED; its dates stay DateTime.MinValue until set.
        /// </summary>
        public BasketItem(BasketItemCacheId basketItemId, Content content)
        {
            BasketItemId = basketItemId;
            Content = content;
            BasketItemStatus = BasketItemStatus.NEW;
            SynchStatus = SynchStatus.SYNCHED;
        }

        public BasketItemCacheId BasketItemId { get; private set; }
        public Content Content { get; set; }
        public BasketItemStatus BasketItemStatus { get; set; }
        public DateTime EntryTimeStamp { get; set; }
        public DateTime UnblockDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime DeletionDate { get; set; }
        public long TriggerId { get; set; }
        public bool Consumed { get; set; }
        public bool Locked { get; set; }
        public Coupon Coupon { get; set; }
        public string SerialNo { get; set; }
        public string Score { get; set; }
        public string Metadata { get; set; }
        public bool Read { get; set; }
        public SynchStatus SynchStatus { get; set; }

        #region IBasketListable
        /// <summary>
        /// Joins client, content and serial ids with colons, e.g. "c1:42:7"; the content set id is
        /// left out, as it is from BasketItemCacheId equality.
        /// </summary>
        public string Key { get { return BasketItemId == null ? null : BasketItemId.ClientId + ":" + BasketItemId.ContentId + ":" + BasketItemId.SerialId; } }
        public Asset Icon { get { return Content == null ? null : Content.Logo; } }
        public BasketItemStatus Status { get { return BasketItemStatus; } }
        /// <summary>
        /// A single item holds no sub-items.
        /// </summary>
        public int SubItemCount { get { return 0; } }
        public DateTime UnlockTime { get { return EntryTimeStamp; } }
        public DateTime UnblockTime { get { return UnblockDate; } }
        public DateTime ExpireTime { get { return ExpiryDate; } }
        #endregion

        /// <summary>
        /// Orders the items of a bag: content ordering first, then the newest entry.
        /// </summary>
        public static IComparer<BasketItem> SortBasketItems()
        {
            // The tie-break compares b with a, so with equal content an entry at 11:00 sorts
            // before one at 10:00.
            return Comparer<BasketItem>.Create((a, b) => {
                int c = a.Content.CompareTo(b.Content);
                return c != 0 ? c : b.EntryTimeStamp.CompareTo(a.EntryTimeStamp);
            });
        }

        public override string ToString()
        {
            return "[BasketItem: BasketItemId=" + BasketItemId + ", Content=" + (Content == null ? null : Content.Title) + ", Status=" + BasketItemStatus
                + ", EntryTimeStamp=" + EntryTimeStamp + ", ExpiryDate=" + ExpiryDate + ", Read=" + Read + "]";
        }
    }
}
