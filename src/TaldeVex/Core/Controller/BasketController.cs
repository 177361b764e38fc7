/*
 * Holds the player's basket items in memory, keyed by BasketItemCacheId, and persists every change
 * through StorageController under fixed keys. AddContent tries the server first and otherwise
 * creates a local item with a negative serial; SynchBasket later sends those items and merges the
 * server's changes since the stored synch timestamp. Lookups, bag grouping and status checks read
 * the same dictionary under padlock, while synchLock keeps whole synch runs from overlapping.
 * Deletion only marks an item DELETED, so the entry stays stored and a later synch cannot bring it
 * back. Calendar reminder ids are kept per item key in a separate stored dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvator.Business.Convert;
using Elvator.Business.Domain.Response;
using Elvator.Business.Domain.Response.Integration;
using Elvator.Services;
using MisaTro.Services;
using MisaTro.Tools;
using TaldeVex.Core.Native.CalendarAlert;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// The player's basket: the items unlocked contents made, kept across restarts and synchronised
    /// with the server. Items in a goodie bag (content.AddGoodiesToBag) are listed through their bag.
    /// </summary>
    public class BasketController : IBaseController
    {
        /// <summary>
        /// Exposes the NOT_SYNCHED value under this class's name; it equals SynchStatus.NOTSYNCHED.
        /// </summary>
        public static class BasketItemSynchStatus
        {
            public const SynchStatus NOT_SYNCHED = SynchStatus.NOTSYNCHED;
        }

        private const string STORAGE_KEY = "BasketController.Basket";
        private const string SYNCH_TIMESTAMP_KEY = "BasketController.SynchTimeStamp";
        private const string REMINDERS_KEY = "BasketController.Reminders";
        private const string TRIGGER_TIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fff";
        private const string DATE_FORMAT = "yyyy/MM/dd HH:mm";
        private const int CALENDAR_ALERT_MINUTES_BEFORE = 5;

        /// <summary>
        /// All items, deleted ones included; reads and writes of the dictionary go through padlock.
        /// </summary>
        private readonly Dictionary<BasketItemCacheId, BasketItem> items = new Dictionary<BasketItemCacheId, BasketItem>();
        /// <summary>
        /// Caches GoodieBag objects by bag title so GetGoodieBagsList hands back the same instance
        /// for a title on every call and only refreshes its contents.
        /// </summary>
        private readonly Dictionary<string, GoodieBag> goodieBags = new Dictionary<string, GoodieBag>();
        /// <summary>
        /// Maps an item's Key to the id the calendar returned; stored as a copy under
        /// REMINDERS_KEY.
        /// </summary>
        private Dictionary<string, string> reminders = new Dictionary<string, string>();
        /// <summary>
        /// The server's timestamp from the last successful synch; null before the first one, which
        /// GetBasketSynch receives as is.
        /// </summary>
        private string synchTimeStamp;
        private readonly object padlock = new object();
        /// <summary>
        /// Held for a whole SynchBasket run, including its network calls; padlock is taken only
        /// briefly inside it, so lookups keep working during a synch.
        /// </summary>
        private readonly object synchLock = new object();

        public BasketController()
        {
        }

        #region IBaseController
        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
            StorageController storage = ControllerRepository.GetStorageControllerInstance();
            try
            {
                // Reads whatever was stored by Save; a missing key leaves the basket empty.
                SerializableList<BasketItem> stored = storage.GetValue(STORAGE_KEY) as SerializableList<BasketItem>;
                if (stored != null)
                {
                    foreach (BasketItem item in stored)
                    {
                        // Restores the content's back-reference to its item, which other code
                        // reads through content.BasketItem.
                        item.Content.BasketItem = item;
                        items[item.BasketItemId] = item;
                    }
                }
                synchTimeStamp = storage.GetValue(SYNCH_TIMESTAMP_KEY) as string;
                // A missing reminders entry gives an empty dictionary so later TryGetValue and
                // writes need no null check.
                reminders = storage.GetValue(REMINDERS_KEY) as Dictionary<string, string> ?? new Dictionary<string, string>();
            }
            catch (ApplicationException e)
            {
                Debug.LogWarning(this, "Stored basket unreadable, removed: " + e.Message);
                // Both the items and the synch timestamp are dropped together, so the next synch
                // asks the server for everything instead of only changes since a timestamp the
                // lost items no longer match.
                storage.RemoveValue(STORAGE_KEY);
                storage.RemoveValue(SYNCH_TIMESTAMP_KEY);
            }
        }
        #endregion

        #region Lookups
        public BasketItem GetBasketItemById(BasketItemCacheId basketItemId)
        {
            if (basketItemId == null)
                return null;
            lock (padlock)
            {
                BasketItem item;
                items.TryGetValue(basketItemId, out item);
                return item;
            }
        }

        /// <summary>
        /// Shared by the getters that must have an item: an unknown or null id throws
        /// ArgumentException instead of returning null.
        /// </summary>
        private BasketItem GetExisting(BasketItemCacheId basketItemId)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            if (item == null)
                throw new ArgumentException("No basket item " + basketItemId);
            return item;
        }

        /// <summary>
        /// An item belongs to a bag only when its content asks for a bag and names a non-empty
        /// title; otherwise null, meaning top level.
        /// </summary>
        private static string BagTitle(BasketItem item)
        {
            return item.Content != null && item.Content.AddGoodiesToBag && !string.IsNullOrEmpty(item.Content.GoodiesBagTitle) ? item.Content.GoodiesBagTitle : null;
        }

        /// <summary>
        /// The items of the bag with that key; with no key, the items that are in no bag.
        /// </summary>
        public List<BasketItem> GetBasketItemsList(string bagKey)
        {
            List<BasketItem> list;
            lock (padlock)
                list = items.Values.Where(i => BagTitle(i) == (string.IsNullOrEmpty(bagKey) ? null : bagKey)).ToList();
            // Sorted after the lock is released, on the private copy.
            list.Sort(BasketItem.SortBasketItems());
            return list;
        }

        /// <summary>
        /// The goodie bags of the basket's top level (no key); bags hold no bags.
        /// </summary>
        public List<GoodieBag> GetGoodieBagsList(string bagKey)
        {
            List<GoodieBag> result = new List<GoodieBag>();
            // Any key means a request for bags inside a bag, which never exist, so the list is
            // empty.
            if (!string.IsNullOrEmpty(bagKey))
                return result;
            lock (padlock)
            {
                // Groups the items that are not deleted by bag title; a bag whose items are all
                // deleted disappears from the result but stays in goodieBags.
                foreach (IGrouping<string, BasketItem> group in items.Values.Where(i => BagTitle(i) != null && i.BasketItemStatus != BasketItemStatus.DELETED).GroupBy(BagTitle))
                {
                    GoodieBag bag;
                    if (!goodieBags.TryGetValue(group.Key, out bag))
                        goodieBags[group.Key] = bag = new GoodieBag(group.Key);
                    // Cleared and refilled each call so an item that left the bag or was deleted
                    // since the last call is dropped.
                    bag.Items.Clear();
                    foreach (BasketItem item in group)
                        bag.Items[item.BasketItemId] = item;
                    result.Add(bag);
                }
            }
            // RefreshData runs outside padlock, on bags already filled.
            foreach (GoodieBag bag in result)
                bag.RefreshData();
            return result;
        }

        public Content GetContent(BasketItemCacheId basketItemId)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            return item == null ? null : item.Content;
        }

        public bool IsConsumed(BasketItemCacheId basketItemId)
        {
            return GetExisting(basketItemId).Consumed;
        }

        /// <summary>
        /// The item's status, moved on to EXPIRED once its expiry date has passed.
        /// </summary>
        public BasketItemStatus GetStatus(BasketItemCacheId basketItemId)
        {
            BasketItem item = GetExisting(basketItemId);
            // DateTime.MinValue means no expiry date; for example an item expiring at 11:00 read
            // at 11:01 turns EXPIRED and is saved, while DELETED and already EXPIRED items keep
            // their status.
            if (item.BasketItemStatus != BasketItemStatus.DELETED && item.BasketItemStatus != BasketItemStatus.EXPIRED
                && item.ExpiryDate != DateTime.MinValue && item.ExpiryDate < DateTime.Now)
            {
                item.BasketItemStatus = BasketItemStatus.EXPIRED;
                Save();
            }
            return item.BasketItemStatus;
        }

        public Coupon GetBasketItemCoupon(BasketItemCacheId basketItemId)
        {
            Coupon coupon = GetExisting(basketItemId).Coupon;
            if (coupon == null)
                throw new InvalidOperationException("Basket item " + basketItemId + " holds no coupon");
            return coupon;
        }

        public DateTime GetExpiryDate(BasketItemCacheId basketItemId)
        {
            return GetExisting(basketItemId).ExpiryDate;
        }

        public DateTime GetEntryTimeStamp(BasketItemCacheId basketItemId)
        {
            return GetExisting(basketItemId).EntryTimeStamp;
        }

        public DateTime GetUnblockDate(BasketItemCacheId basketItemId)
        {
            return GetExisting(basketItemId).UnblockDate;
        }

        public int GetUnreadCount()
        {
            // Counts unread items that are not deleted; expired items still count.
            lock (padlock)
                return items.Values.Count(i => !i.Read && i.BasketItemStatus != BasketItemStatus.DELETED);
        }

        public SynchStatus GetSyncStatus(BasketItemCacheId basketItemId)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            // An unknown id reports NOTSYNCHED instead of throwing.
            return item == null ? SynchStatus.NOTSYNCHED : item.SynchStatus;
        }

        public ServerTimeFormat TryGetServerTime(DateTime? dateTime, out DateTime serverTime)
        {
            return ControllerRepository.GetPlayerControllerInstance().GetServerTime(dateTime, out serverTime);
        }

        public string ReplacePlaceHoldersForContentData(Content content)
        {
            if (content == null || content.ContentData == null)
                return null;
            // The name of the content's data asset is passed through the campaign placeholder
            // replacement with the player controller as the value source; null content or data
            // gives null.
            return CampaignPropertyPlaceHolderHelper.ReplacePlaceHolders(content.ContentData.Name, null, ControllerRepository.GetPlayerControllerInstance(), content);
        }
        #endregion

        #region Changes
        /// <summary>
        /// Puts the item an unlocked content makes into the basket: the server creates it (serial
        /// id, coupon); without the server it is kept unsynched until the next synch. A content that
        /// does not allow multiple items gives back the item it already has.
        /// </summary>
        public BasketItem AddContent(Content content, CampaignTrigger trigger, DateTime triggerTime, out bool isNewItem)
        {
            isNewItem = false;
            // A single-item content returns its first non-deleted item and leaves isNewItem false,
            // without contacting the server or saving.
            if (!content.AllowMultiple)
            {
                BasketItem existing;
                lock (padlock)
                    existing = items.Values.FirstOrDefault(i => i.BasketItemId.ContentId == content.Id && i.BasketItemStatus != BasketItemStatus.DELETED);
                if (existing != null)
                    return existing;
            }
            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            // A missing trigger is sent as trigger id 0.
            BasketItem item = AddOnServer(appId, content.CampaignId, content.Id, trigger == null ? 0 : trigger.TriggerId, triggerTime);
            // Null means the server call failed or did not answer SUCCESS, so the item is built
            // locally from the content's timings.
            if (item == null)
            {
                long serial;
                lock (padlock)
                    serial = -1 - items.Count;
                item = new BasketItem(new BasketItemCacheId(appId, content.Id, serial, content.ContentSetId), content);
                item.EntryTimeStamp = triggerTime;
                // With the trigger at 10:00 and UnlockAfterInMin 15 the item unblocks at 10:15.
                item.UnblockDate = triggerTime.AddMinutes(content.UnlockAfterInMin);
                // A positive InBasketExpiryTime of 60 expires it at 11:00; zero or less gives
                // MaxValue, which GetStatus never treats as passed.
                item.ExpiryDate = content.InBasketExpiryTime > 0 ? triggerTime.AddMinutes(content.InBasketExpiryTime) : DateTime.MaxValue;
                item.TriggerId = trigger == null ? 0 : trigger.TriggerId;
                // Marks it for SynchBasket, which sends every item not SYNCHED.
                item.SynchStatus = SynchStatus.NOTSYNCHED;
                content.BasketItem = item;
            }
            lock (padlock)
                items[item.BasketItemId] = item;
            // Set for both the server and the local item; only the early return for an existing
            // item leaves it false.
            isNewItem = true;
            Save();
            NotificationCenter.PostNotification(new ElvatorNotification.BasketChanged { sender = this });
            return item;
        }

        private BasketItem AddOnServer(string appId, long campaignId, long contentId, long triggerId, DateTime triggerTime)
        {
            try
            {
                // The trigger time is sent as text in TRIGGER_TIME_FORMAT, to the millisecond.
                RedeemCouponResponse response = ControllerRepository.GetDataControllerInstance().AddBasketItem(appId, campaignId, contentId, triggerId, triggerTime.ToString(TRIGGER_TIME_FORMAT));
                // Any answer other than SUCCESS, or a missing status, is treated like a failure
                // and gives null.
                if (response == null || response.Status == null || response.Status.ReturnCode != "SUCCESS")
                    return null;
                BasketItem item = Parse(response.BasketItem, null);
                if (item != null)
                    item.SynchStatus = SynchStatus.SYNCHED;
                return item;
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into null so AddContent and SynchBasket fall
                // back to their local handling.
                Debug.LogWarning(this, "Adding the basket item failed: " + e.Message);
                return null;
            }
        }

        private BasketItem Parse(BasketItemDef def, string data)
        {
            ConfigController config = ControllerRepository.GetConfigControllerInstance();
            BasketItem item = CampaignDataConverter.ParseBasketItem(def, data, config.GameEngineFullPath, config.ClientType);
            // When the parsed content carries no campaign id, it is taken from the first known
            // campaign whose contents include the item's content id; with no such campaign it
            // stays 0.
            if (item != null && item.Content.CampaignId == 0)
            {
                Campaign campaign = ControllerRepository.GetCampaignsControllerInstance().GetCampaigns()
                    .FirstOrDefault(c => c.Contents != null && c.Contents.ContainsKey(item.BasketItemId.ContentId));
                if (campaign != null)
                    item.Content.CampaignId = campaign.CampaignId;
            }
            return item;
        }

        public bool DeleteBasketItem(BasketItemCacheId basketItemId, bool notify)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            if (item == null)
                return false;
            // The item stays in the dictionary and in storage marked DELETED, which SynchBasket
            // keeps when the server sends the item again.
            item.BasketItemStatus = BasketItemStatus.DELETED;
            Save();
            // With notify false the change is saved but observers are not told.
            if (notify)
            {
                NotificationCenter.PostNotification(new ElvatorNotification.BasketItemDataChanged { sender = this, item = item });
                NotificationCenter.PostNotification(new ElvatorNotification.BasketChanged { sender = this });
            }
            return true;
        }

        public bool SetRead(BasketItemCacheId basketItemId)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            if (item == null)
                return false;
            // Already read items return true without saving or notifying.
            if (!item.Read)
            {
                item.Read = true;
                Save();
                NotificationCenter.PostNotification(new ElvatorNotification.BasketItemDataChanged { sender = this, item = item });
            }
            return true;
        }

        /// <summary>
        /// Replaces the item with the one the server sent; the read flag stays the player's.
        /// </summary>
        public void UpdateBasketItem(BasketItem basketItem)
        {
            if (basketItem == null)
                return;
            lock (padlock)
            {
                BasketItem old;
                // An item with a new id is simply added; for a known id the player's read flag
                // and, when the new content has none, the old campaign id are carried over. Unlike
                // SynchBasket, a local DELETED status is not carried over.
                if (items.TryGetValue(basketItem.BasketItemId, out old))
                {
                    basketItem.Read = old.Read;
                    if (basketItem.Content.CampaignId == 0)
                        basketItem.Content.CampaignId = old.Content.CampaignId;
                }
                // Points the new content at the new item so content.BasketItem never refers to the
                // replaced object.
                basketItem.Content.BasketItem = basketItem;
                items[basketItem.BasketItemId] = basketItem;
            }
            Save();
            NotificationCenter.PostNotification(new ElvatorNotification.BasketItemDataChanged { sender = this, item = basketItem });
        }

        public ServerResponse EnterCompetition(BasketItemCacheId basketItemId, string email)
        {
            BasketItem item = GetBasketItemById(basketItemId);
            if (item == null)
                return ServerResponse.BASKET_ITEM_NOT_FOUND;
            // A consumed item returns before any server call.
            if (item.Consumed)
                return ServerResponse.BASKET_ITEM_CONSUMED;
            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            ServerResponse response = ControllerRepository.GetDataControllerInstance().EnterCompetition(appId, item.Content.CampaignId, basketItemId, email);
            // Only a SUCCESS answer consumes the item; other answers are passed back unchanged.
            if (response == ServerResponse.SUCCESS)
            {
                item.Consumed = true;
                Save();
                NotificationCenter.PostNotification(new ElvatorNotification.BasketItemDataChanged { sender = this, item = item });
            }
            return response;
        }
        #endregion

        #region Calendar reminders
        public bool CanSetCalendarReminderForBasketItem(BasketItemCacheId itemId)
        {
            Content content = GetExisting(itemId).Content;
            // A reminder can be set only when the content asks for one and its reminder time is
            // still in the future.
            return content.SetCalendarReminder && content.CalendarReminderTime.HasValue && content.CalendarReminderTime.Value > DateTime.Now;
        }

        public bool TryGetReminderIdForBasketItem(BasketItemCacheId itemId, out string reminderId)
        {
            BasketItem item = GetExisting(itemId);
            lock (padlock)
                reminders.TryGetValue(item.Key, out reminderId);
            return !string.IsNullOrEmpty(reminderId);
        }

        public bool SetReminderForBasketItem(BasketItemCacheId itemId)
        {
            // Unknown ids throw ArgumentException here, before the reminder check.
            BasketItem item = GetExisting(itemId);
            if (!CanSetCalendarReminderForBasketItem(itemId))
                return false;
            ICalendarAlertManager alertManager = ControllerRepository.GetCoreControllerInstance().FrontendFactory.ConstructAlertManager();
            if (alertManager == null)
                throw new InvalidOperationException("Cannot set reminder: calendar native plugin reference is null.");
            // The reminder time is used as both start and end, formatted as DATE_FORMAT, with the
            // alert five minutes before.
            string start = item.Content.CalendarReminderTime.Value.ToString(DATE_FORMAT);
            string reminderId = alertManager._CreateCalendarEventAndAlert(start, start, item.Content.Title, item.Content.CalendarText ?? string.Empty, CALENDAR_ALERT_MINUTES_BEFORE);
            // An empty id from the calendar means nothing is recorded.
            if (string.IsNullOrEmpty(reminderId))
                return false;
            lock (padlock)
                reminders[item.Key] = reminderId;
            // A copy of the dictionary is handed to storage.
            ControllerRepository.GetStorageControllerInstance().SetValue(REMINDERS_KEY, new Dictionary<string, string>(reminders));
            return true;
        }
        #endregion

        #region Synch
        public void InitBasketSynch()
        {
            SynchBasket();
        }

        /// <summary>
        /// Sends the items the server has not got yet, then takes the server's changes since the
        /// last synch. True when the basket is in step with the server.
        /// </summary>
        public bool SynchBasket()
        {
            // A second caller waits here until the running synch ends.
            lock (synchLock)
            {
                string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
                // Without an application id nothing is sent or read, and false is returned.
                if (string.IsNullOrEmpty(appId))
                    return false;
                List<BasketItem> pending;
                lock (padlock)
                    pending = items.Values.Where(i => i.SynchStatus != SynchStatus.SYNCHED).ToList();
                bool allSent = true;
                foreach (BasketItem local in pending)
                {
                    // SYNCHING marks the item while its server call is in progress; a failure puts
                    // it back to NOTSYNCHED for the next run.
                    local.SynchStatus = SynchStatus.SYNCHING;
                    BasketItem synched = AddOnServer(appId, local.Content.CampaignId, local.Content.Id, local.TriggerId, local.EntryTimeStamp);
                    if (synched == null)
                    {
                        local.SynchStatus = SynchStatus.NOTSYNCHED;
                        allSent = false;
                        continue;
                    }
                    // The server item replaces the local one under the server's id, keeping the
                    // read flag; the local negative-serial id is removed so the item is not listed
                    // twice.
                    synched.Read = local.Read;
                    lock (padlock)
                    {
                        items.Remove(local.BasketItemId);
                        items[synched.BasketItemId] = synched;
                    }
                }

                GetBasketSynchResponse response;
                try
                {
                    response = ControllerRepository.GetDataControllerInstance().GetBasketSynch(appId, synchTimeStamp);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(this, "Basket synch failed: " + e.Message);
                    // Saved even on failure so the items already sent above keep their server ids
                    // after a restart.
                    Save();
                    return false;
                }
                // Anything but a SUCCESS answer also saves and returns false, leaving the synch
                // timestamp as it was.
                if (response == null || response.Status == null || response.Status.ReturnCode != "SUCCESS")
                {
                    Save();
                    return false;
                }
                if (response.BasketItems != null)
                {
                    foreach (BasketItemDef def in response.BasketItems)
                    {
                        // Items the converter cannot parse are skipped.
                        BasketItem item = Parse(def, null);
                        if (item == null)
                            continue;
                        lock (padlock)
                        {
                            BasketItem old;
                            if (items.TryGetValue(item.BasketItemId, out old))
                            {
                                // the read flag and a deletion are the player's: the server knows neither
                                item.Read = old.Read;
                                if (old.BasketItemStatus == BasketItemStatus.DELETED)
                                    item.BasketItemStatus = BasketItemStatus.DELETED;
                            }
                            items[item.BasketItemId] = item;
                        }
                    }
                }
                // The timestamp is stored only when the server sends one, so the next synch asks
                // only for changes after it.
                if (response.SynchDetails != null && !string.IsNullOrEmpty(response.SynchDetails.SynchTimeStamp))
                {
                    synchTimeStamp = response.SynchDetails.SynchTimeStamp;
                    ControllerRepository.GetStorageControllerInstance().SetValue(SYNCH_TIMESTAMP_KEY, synchTimeStamp);
                }
                Save();
                NotificationCenter.PostNotification(new ElvatorNotification.BasketChanged { sender = this });
                // The result is false when any pending item could not be sent, even though the
                // server's changes were merged.
                return allSent;
            }
        }
        #endregion

        private void Save()
        {
            SerializableList<BasketItem> list;
            // The list is copied under padlock and handed to storage after the lock is released.
            lock (padlock)
                list = new SerializableList<BasketItem>(items.Values);
            ControllerRepository.GetStorageControllerInstance().SetValue(STORAGE_KEY, list);
        }
    }
}
