/*
 * Groups basket items that share a goodie-bag title (Key) and derives the bag's icon, image,
 * status, unlock, unblock and expiry times and read flag from them. The constructor subscribes to
 * three notifications. An item-data change whose title matches Key triggers RefreshData, which
 * picks a main item by BasketItem's sort order, takes its assets, combines the values of all items
 * and posts GoodieBagDataChanged. Icon and image notifications for the content id of the first
 * item are applied directly. The finalizer removes the three subscriptions.
 */
using Elvator.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using MisaTro.Model;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
    public class GoodieBag : IBasketListable
    {
        /// <summary>
        /// Subscribes before any items exist, so a matching BasketItemDataChanged that arrives
        /// while Items is still empty makes RefreshData return false and change nothing.
        /// </summary>
        public GoodieBag(String key)
        {
            Debug.LogInfo("Constructing a new goodie bag with key = " + key);

            NotificationCenter.AddObserver(OnBasketItemDataChanged, typeof(ElvatorNotification.BasketItemDataChanged));
            NotificationCenter.AddObserver(OnContentGoodieBagIconChanged, typeof(ElvatorNotification.ContentGoodieBagIconChanged));
            NotificationCenter.AddObserver(OnContentGoodieBagImageChanged, typeof(ElvatorNotification.ContentGoodieBagImageChanged));

            Key = key;
            Icon = null;
            Image = null;

            Items = new Dictionary<BasketItemCacheId, BasketItem>();
        }

        /// <summary>
        /// Keyed by cache id. This class reads it but never adds or removes entries, so callers
        /// fill it through this getter before RefreshData can do anything.
        /// </summary>
        public Dictionary<BasketItemCacheId, BasketItem> Items { get; private set; }

        /// <summary>
        /// Finalizer that removes the three subscriptions made in the constructor, using the same
        /// handler and notification type pairs.
        /// </summary>
        ~GoodieBag()
        {
            NotificationCenter.RemoveObserver(OnBasketItemDataChanged, typeof(ElvatorNotification.BasketItemDataChanged));
            NotificationCenter.RemoveObserver(OnContentGoodieBagIconChanged, typeof(ElvatorNotification.ContentGoodieBagIconChanged));
            NotificationCenter.RemoveObserver(OnContentGoodieBagImageChanged, typeof(ElvatorNotification.ContentGoodieBagImageChanged));
        }

        public override string ToString()
        {
            return "[GoodieBag: Items=" + Items + ", Title=" + Key + ", Icon=" + Icon + ", Image=" + Image + ", Status="
                    + Status + ", SubItemCount=" + SubItemCount + ", UnlockTime=" + UnlockTime + ", UnblockTime=" + UnblockTime
                    + ", ExpireTime=" + ExpireTime + "]";
        }

        public String Key { get; private set; } // Aka "Title, but here, it's not to be modified
        public Asset Icon { get; private set; }
        public Asset Image { get; private set; }
        public BasketItemStatus Status { get; private set; }
        /// <summary>
        /// Derived, not stored: always the number of entries in Items.
        /// </summary>
        public int SubItemCount
        {
            get { return Items.Count; }
        }
        public DateTime UnlockTime { get; private set; }
        public DateTime UnblockTime { get; private set; }
        public DateTime ExpireTime { get; private set; }
        public Boolean Read { get; private set; }

        /// <summary>
        /// Ranking used by RefreshData: ACTIVE 5, BLOCKED 4, EXPIRED 3, DELETED 2, NEW 1 and any
        /// other value 0. Because the search starts at NEW, a status that is not listed never
        /// becomes the bag's status.
        /// </summary>
        public int GetPriorityForStatus(BasketItemStatus status)
        {
            switch (status)
            {
                case BasketItemStatus.ACTIVE:   return 5;
                case BasketItemStatus.BLOCKED:  return 4;
                case BasketItemStatus.EXPIRED:  return 3;
                case BasketItemStatus.DELETED:  return 2;
                case BasketItemStatus.NEW:      return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns false and changes nothing when Items is empty or no main item is found.
        /// Otherwise it updates every derived property, posts GoodieBagDataChanged and returns
        /// true.
        /// </summary>
        public Boolean RefreshData()
        {
            if (Items.Count < 1)
            {
                Debug.LogInfo("Cannot refresh bag... basket item list is empty. Must reassess bags dictionary.");
                return false;
            }

            // Locks on this instance, so refreshes run one at a time; the icon and image handlers
            // do not take this lock.
            lock (this)
            {
                // ToList makes a copy, so the in-place sort inside MainGoodieBagItem leaves the
                // dictionary untouched.
                BasketItem mainItem = MainGoodieBagItem(Items.Values.ToList());
                if (mainItem == null)
                {
                    Debug.LogInfo("Cannot refresh bag... main item is empty. Must reassess bags dictionary.");
                    return false;
                }

                Debug.LogInfo("Refreshing goodieBag, key = " + Key);

                // Main GoodieBag item has information we want. Refresh all values of this goodie bag.
                // First, we refresh the assets
                // For both icon and image, check to see if the GBIcon/GBImage of the main item has changed - if has, notify listeners.
                Asset icon = mainItem.Content.GoodiesBagIcon;
                // Posts a notification only when != reports a change, so a refresh that finds the
                // same assets sends no icon or image notification.
                if (icon != Icon)
                {
                    Debug.LogDebug("Icon = " + Icon + ", icon = " + icon);
                    Icon = icon;
                    NotifyOfIconUpdate();
                }
                Asset image = mainItem.Content.GoodieBagImage;
                if (image != Image)
                {
                    Debug.LogDebug("Image = " + Image + ", image = " + image);
                    Image = image;
                    NotifyOfImageUpdate();
                }

                // Next, find the highest priority state in the goodie bag's item list, and declare it as the goodie bag's status
                BasketItemStatus status = BasketItemStatus.NEW;
                // All combined values restart on each refresh. Read starts true, and the three
                // times start at DateTime.MinValue, which the loop treats as not yet set.
                Read = true;
                UnlockTime = DateTime.MinValue;
                UnblockTime = DateTime.MinValue;
                ExpireTime = DateTime.MinValue;
                foreach (BasketItem item in Items.Values)
                {
                    // Keeps the highest-ranked status. For items ACTIVE, EXPIRED and NEW, the
                    // ranks 5, 3 and 1 give ACTIVE. Ties keep the status found first.
                    if (GetPriorityForStatus(item.BasketItemStatus) > GetPriorityForStatus(status))
                        status = item.BasketItemStatus;

                    // UnlockTime becomes the latest EntryTimeStamp; the MinValue test lets the
                    // first item seed it.
                    if (item.EntryTimeStamp > UnlockTime || UnlockTime == DateTime.MinValue)
                        UnlockTime = item.EntryTimeStamp;

                    // UnblockTime becomes the earliest UnblockDate and is seeded the same way.
                    // Items unblocking on day 3 and day 1 give day 1.
                    if (item.UnblockDate < UnblockTime || UnblockTime == DateTime.MinValue)
                        UnblockTime = item.UnblockDate;

                    // ExpireTime becomes the latest ExpiryDate and stays MinValue if no item has a
                    // later one.
                    if (item.ExpiryDate > ExpireTime)
                        ExpireTime = item.ExpiryDate;

                    // The bag counts as read only when every item is read; a single unread item
                    // makes it unread.
                    if(!item.Read)
                        Read = false;
                }
                Status = status;
                NotificationCenter.PostNotification(new ElvatorNotification.GoodieBagDataChanged { sender = this, bag = this });
                return true;
            }
        }

        /// <summary>
        /// Sorts the given list in place with BasketItem's comparer and returns its first element,
        /// so the comparer alone decides which item is the main one.
        /// </summary>
        private BasketItem MainGoodieBagItem(List<BasketItem> items)
        {
            if (items == null || items.Count == 0)
                return null;

            items.Sort(BasketItem.SortBasketItems());
            return items.First();
        }

        private void OnBasketItemDataChanged(Notification notification)
        {
            ElvatorNotification.BasketItemDataChanged note = (ElvatorNotification.BasketItemDataChanged) notification;
            // A null title is compared as an empty string; items whose title differs from Key are
            // ignored.
            if ((note.item.Content.GoodiesBagTitle ?? string.Empty) != Key)
                return;

            RefreshData();
        }

        private void OnContentGoodieBagIconChanged(Notification notification)
        {
            Debug.LogInfo("OnContentGoodieIconChanged");
            ElvatorNotification.ContentGoodieBagIconChanged note = (ElvatorNotification.ContentGoodieBagIconChanged)notification;
            // A null icon is ignored, so this path never clears an icon that is already set.
            if (note.icon == null)
                return;

            if (Items.Count < 1)
                return;

            // The content id is checked against the first value the dictionary enumerates, which
            // is not necessarily the sorted main item RefreshData uses. On a match the icon is
            // stored directly without a full refresh.
            if (Items.Values.ToList()[0].Content.Id != note.id)
                return;

            Icon = note.icon;
            NotifyOfIconUpdate();
        }

        private void OnContentGoodieBagImageChanged(Notification notification)
        {
            Debug.LogInfo("OnContentGoodieBagImageChanged");
            ElvatorNotification.ContentGoodieBagImageChanged note = (ElvatorNotification.ContentGoodieBagImageChanged)notification;
            if (note.image == null)
                return;

            if (Items.Count < 1)
                return;

            // Uses the same id check as the icon handler; a matching non-null image replaces Image
            // and is announced.
            if (Items.Values.ToList()[0].Content.Id != note.id)
                return;

            Image = note.image;
            NotifyOfImageUpdate();
        }

        /// <summary>
        /// Posts GoodieBagIconChanged with Key as the title and the current Icon. Both RefreshData
        /// and the icon notification handler call it.
        /// </summary>
        private void NotifyOfIconUpdate()
        {
            Debug.LogInfo("NotifyOfIconUpdate");
            NotificationCenter.PostNotification(new ElvatorNotification.GoodieBagIconChanged { sender = this, title = Key, icon = Icon });
        }

        private void NotifyOfImageUpdate()
        {
            Debug.LogInfo("NotifyOfImageUpdate: Key = " + Key);
            NotificationCenter.PostNotification(new ElvatorNotification.GoodieBagImageChanged { sender = this, title = Key, image = Image });
        }
    }
}
