/*
 * Converts the server's campaign, trigger, content and basket-item definitions into the domain
 * objects. Each field is filled from a details block, which becomes an empty one when absent.
 * ParseCampaign builds its triggers through ParseTrigger and its contents through ParseContent.
 * ParseBasketItem parses its content through ParseContent before wrapping it in a basket item.
 * Dates, numbers, enum names and asset paths go through private helpers that turn empty or
 * unreadable text into a fixed fallback instead of throwing. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MisaTro.Model;
using MisaTro.Tools;
using MisaTro.Utilities;
using TaldeVex.Domain.Model;
using Elvator.Business.Domain.Response.Integration;

namespace Elvator.Business.Convert
{
    /// <summary>
    /// Turns the server's campaign and basket DTOs into the domain objects the controllers keep.
    /// Asset strings that are not absolute URLs are taken relative to the game engine path.
    /// </summary>
    public static class CampaignDataConverter
    {
        public static Campaign ParseCampaign(CampaignDef def, string gameEngineFullPath, string clientType)
        {
            // A null definition yields null rather than an empty campaign.
            if (def == null)
                return null;
            // A missing details block is replaced by an empty one, so each field below falls back
            // to its default: a null asset, a DateTime.MinValue date or the named enum default.
            CampaignDetails d = def.details ?? new CampaignDetails();
            Campaign campaign = new Campaign();
            campaign.CampaignId = def.campaignId;
            campaign.Version = d.version;
            campaign.Title = d.title;
            campaign.Description = d.description;
            campaign.Logo = ParseAsset(d.promoIcon, AssetType.IMAGE, gameEngineFullPath);
            campaign.StartDate = ParseDate(d.startDate);
            campaign.EndDate = ParseDate(d.endDate);
            // A missing or unknown campaign type becomes DEFAULT. The name match ignores case and
            // surrounding spaces.
            campaign.CampaignType = ParseEnum(d.campaignType, CampaignType.DEFAULT);
            campaign.HasPromo = d.hasPromo;
            campaign.HeaderImage = ParseAsset(d.headerImage_1, AssetType.IMAGE, gameEngineFullPath);
            campaign.PromoTitle = d.promoTitle;
            campaign.PromoBodyText = d.promoBodyText;
            campaign.PromoStartDate = ParseDate(d.promoStartDate);
            campaign.PromoEndDate = ParseDate(d.promoEndDate);
            campaign.GameId = d.gameId;
            campaign.GameBackground = ParseAsset(d.gameBackground_1, AssetType.IMAGE, gameEngineFullPath);
            campaign.ArticleId = d.articleId;
            // Brand is only overwritten by a non-empty value, so an empty or missing brand leaves
            // whatever the new Campaign starts with.
            if (!string.IsNullOrEmpty(d.brand))
                campaign.Brand = d.brand;
            campaign.ScoringFormat = ParseEnum(d.scoreFormat, ScoreFormat.NONE);
            campaign.FeatureCallToAction = ParseEnum(d.ftrCallToAction, CallToActionType.NONE);
            campaign.FeatureOrdering = d.featureOrdering;
            campaign.FeatureCalendarTitle = d.ftrCalendarTitle;
            campaign.FeatureCalendarText = d.ftrCalendarText;
            campaign.FeatureSetReminderOn = ParseDate(d.ftrSetReminderOn);
            campaign.FlexibleLayout = d.flexibleLayout;
            campaign.GameFormatting = def.gameFormatting;
            campaign.PathFollowingGameDef = def.pathFollowingGameDef;
            campaign.Cities = def.cities;
            // A null configuration list stays null, while a present one is wrapped in a new
            // SerializableList.
            campaign.CampaignConfigurations = def.configurations == null ? null : new SerializableList<CampaignConfiguration>(def.configurations);

            // Triggers is never null: with no trigger definitions it is an empty list. Each
            // trigger's SequenceNumber is the list count taken before it is added, so the first
            // trigger in the server's order gets 0 and the third gets 2.
            SerializableList<CampaignTrigger> triggers = new SerializableList<CampaignTrigger>();
            if (def.triggers != null)
            {
                foreach (CampaignTriggerDef triggerDef in def.triggers)
                {
                    CampaignTrigger trigger = ParseTrigger(triggerDef, def.campaignId);
                    trigger.SequenceNumber = triggers.Count;
                    triggers.Add(trigger);
                }
            }
            campaign.Triggers = triggers;

            // Contents are keyed by contentId, so when two definitions share an id the later one
            // replaces the earlier. Like the trigger list, the map is empty rather than null when
            // the server sends none.
            ConcurrentDictionary<long, Content> contents = new ConcurrentDictionary<long, Content>();
            if (def.contents != null)
            {
                foreach (ContentDef contentDef in def.contents)
                    contents[contentDef.contentId] = ParseContent(contentDef, def.campaignId, gameEngineFullPath, clientType);
            }
            campaign.Contents = contents;
            return campaign;
        }

        public static CampaignTrigger ParseTrigger(CampaignTriggerDef def, long campaignId)
        {
            // A missing details block gives a trigger of type AUDIOCUE and AR type UNKNOWN, with 0
            // for the confidence level, offset and blackout period.
            CampaignTriggerDetails d = def.details ?? new CampaignTriggerDetails();
            CampaignTrigger trigger = new CampaignTrigger();
            trigger.TriggerId = def.triggerId;
            trigger.CampaignId = campaignId;
            trigger.TriggerType = ParseEnum(d.triggerType, TriggerType.AUDIOCUE);
            trigger.TriggerCueId = d.triggerCueId;
            trigger.Meta1 = d.meta1;
            trigger.Meta2 = d.meta2;
            trigger.ArType = ParseEnum(d.arType, ARType.UNKNOWN);
            // These three values arrive as text; anything that is not a plain integer, null
            // included, becomes 0.
            trigger.RequiredConfidenceLevel = ParseInt(d.requiredConfidenceLevel);
            trigger.TriggerOffset = ParseInt(d.triggerOffset);
            trigger.BlackOutPeriod = ParseInt(d.blackOutPeriod);
            return trigger;
        }

        public static Content ParseContent(ContentDef def, long campaignId, string gameEngineFullPath, string clientType)
        {
            if (def == null)
                return null;
            ContentDetails d = def.details ?? new ContentDetails();
            Content content = new Content();
            content.Id = def.contentId;
            content.CampaignId = campaignId;
            content.Title = d.title;
            content.Description = d.description;
            content.ShortDescription = d.shortDescription;
            content.ContentType = ParseEnum(d.contentType, ContentType.UNKNOWN);
            // The content type picks the asset type of its data through ContentAssetType. TEXT
            // content gets no engine path, so its data is kept verbatim even when it starts with a
            // slash.
            content.ContentData = ParseAsset(d.contentData, ContentAssetType(content.ContentType), content.ContentType == ContentType.TEXT ? null : gameEngineFullPath);
            content.Sharable = d.sharable;
            content.PlayBackType = ParseEnum(d.playBackType, default(PlayBackType));
            content.BundleType = ParseEnum(d.bundleType, default(BundleType));
            content.TimeSynced = ParseEnum(d.timeSynced, default(TimeSynced));
            // A missing or unknown action type falls back to BASKET, while the other enums here
            // fall back to their zero value.
            content.ActionType = ParseEnum(d.actionType, ActionType.BASKET);
            content.UnlockAfterInMin = d.unlockAfterInMin;
            content.GameStartOffset = d.gameStartOffset;
            content.RedemptionRequired = d.redemptionRequired;
            content.StartDate = ParseDate(d.startDate);
            content.EndDate = ParseDate(d.endDate);
            content.Logo = ParseAsset(d.logo, AssetType.IMAGE, gameEngineFullPath);
            content.RegistrationRequired = d.registrationRequired;
            content.SetCalendarReminder = d.setCalendarReminder;
            content.ContentImage = ParseAsset(d.contentImage_1, AssetType.IMAGE, gameEngineFullPath);
            content.TermsAndConditions = d.termsAndConditions;
            content.PrizeCode = d.prizeCode;
            content.AllowMultiple = d.allowMultiple;
            // AgeLimit stays unset for an empty string; otherwise the raw text goes to the
            // AgeLimit constructor.
            if (!string.IsNullOrEmpty(d.ageLimit))
                content.AgeLimit = new AgeLimit(d.ageLimit);
            content.GenderGroup = ParseEnum(d.genderGroup, default(GenderType));
            content.PrizeAwardingGroup = ParseEnum(d.prizeAwardingGroup, default(PrizeAwardingGroupType));
            content.RepresentationFormat = ParseEnum(d.representationFormat, default(RepresentationFormat));
            content.InBasketExpiryTime = d.inBasketExpiryTime;
            content.NotificationDelay = d.notificationDelay;
            content.NotificationMessage = d.notificationMessage;
            content.CouponRedemptionFlow = ParseEnum(d.redemptionFlowType, default(CouponRedemptionFlow));
            content.FbDescription = d.fbDescription;
            content.FbLink = d.fbLink;
            content.FbName = d.fbName;
            content.FbImage = d.fbImage;
            content.FbCaption = d.fbCaption;
            content.TwMessage = d.twMessage;
            content.CalendarText = d.calendarText;
            content.TwSharable = d.twSharable;
            content.FbSharable = d.fbSharable;
            // The reminder time is null only when no text is sent. Text that ParseDate cannot read
            // still gives DateTime.MinValue rather than null.
            content.CalendarReminderTime = string.IsNullOrEmpty(d.setReminderOn) ? (DateTime?)null : ParseDate(d.setReminderOn);
            content.ContentSequenceNumber = d.contentSequenceNumber;
            content.ContentSet = d.contentSet;
            content.ContentSetId = d.contentSetId;
            content.LuckyDipPercent = d.luckyDipPercent;
            content.ContentOrdering = d.contentOrdering;
            content.AddGoodiesToBag = d.addGoodiesToBag;
            content.GoodiesBagTitle = d.goodiesBagTitle;
            content.GoodiesBagIcon = ParseAsset(d.goodiesBagIcon, AssetType.IMAGE, gameEngineFullPath);
            content.GoodieBagImage = ParseAsset(d.goodieBagImage, AssetType.IMAGE, gameEngineFullPath);
            // True only when the definition carries a GPS block whose LocationSpecific flag is
            // set; a missing block means false.
            content.LocationSpecific = def.gPS != null && def.gPS.LocationSpecific;
            content.WeiboText = d.weiboText;
            content.WeiboImage = d.weiboImage;
            content.WeiboSharable = d.weiboSharable;
            content.WechatText = d.wechatText;
            content.WechatImage = d.wechatImage;
            content.WechatSharable = d.wechatSharable;
            content.WechatTitle = d.wechatTitle;
            content.WechatLink = d.wechatLink;
            return content;
        }

        /// <summary>
        /// The basket item of a server reply; data is the item data the server sent with it, kept when the
        /// details carry no metadata of their own.
        /// </summary>
        public static BasketItem ParseBasketItem(BasketItemDef def, string data, string gameEngineFullPath, string clientType)
        {
            // Returns null when the definition, its basket key or its content is missing. The
            // content is then parsed with campaign id 0.
            if (def == null || def.BasketId == null || def.Content == null)
                return null;
            Content content = ParseContent(def.Content, 0, gameEngineFullPath, clientType);
            BasketItemDetailsDef d = def.Details ?? new BasketItemDetailsDef();
            // An empty content-set id in the details is filled from the content's own
            // ContentSetId, so the cache key uses whichever one is present.
            string contentSetId = string.IsNullOrEmpty(d.ContentSetId) ? content.ContentSetId : d.ContentSetId;
            BasketItemCacheId id = new BasketItemCacheId(def.BasketId.BasketId, def.BasketId.ContentId, def.BasketId.SerialId, contentSetId);

            BasketItem item = new BasketItem(id, content);
            // Content and item point at each other, so code holding either one can reach the
            // other.
            content.BasketItem = item;
            item.BasketItemStatus = ParseEnum(d.Status, BasketItemStatus.NEW);
            item.EntryTimeStamp = ParseDate(d.TriggerTime);
            // The unblock time is the trigger time plus the content's unlock delay: a trigger at
            // 10:00 with UnlockAfterInMin 15 unblocks at 10:15. With no trigger time, the entry
            // stamp is DateTime.MinValue.
            item.UnblockDate = item.EntryTimeStamp.AddMinutes(content.UnlockAfterInMin);
            // A missing expiry means DateTime.MaxValue, so the item never expires. A missing
            // deletion date instead gives DateTime.MinValue through ParseDate.
            item.ExpiryDate = string.IsNullOrEmpty(d.ExpiryDate) ? DateTime.MaxValue : ParseDate(d.ExpiryDate);
            item.DeletionDate = ParseDate(d.DeletionDate);
            item.TriggerId = d.TriggerId;
            item.Consumed = d.Consumed;
            item.Locked = d.Lock;
            item.SerialNo = d.SerialNo;
            item.Score = d.Score;
            // Metadata in the details wins; the separately sent data is used only when the details
            // carry none or an empty string.
            item.Metadata = string.IsNullOrEmpty(d.Metadata) ? data : d.Metadata;
            // A coupon is attached when the details flag one or the content is of COUPON type. Its
            // format and redemption flow come from the content. Its code and status come from the
            // details, with ABSENT when the status is missing or unknown.
            if (d.Coupon || content.ContentType == ContentType.COUPON)
            {
                Coupon coupon = new Coupon();
                coupon.CouponCode = d.CouponCode;
                coupon.RepresentationFormat = content.RepresentationFormat;
                coupon.RedeemStatus = ParseEnum(d.CouponStatus, RedeemStatus.ABSENT);
                coupon.RedemptionFlow = content.CouponRedemptionFlow;
                item.Coupon = coupon;
            }
            return item;
        }

        /// <summary>
        /// TEXT, IMAGE and VIDEO map to assets of the same kind, SOUND to AUDIO and HTML_GAME to
        /// ZIP. Every other content type, UNKNOWN included, is treated as a LINK.
        /// </summary>
        private static AssetType ContentAssetType(ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.TEXT: return AssetType.TEXT;
                case ContentType.IMAGE: return AssetType.IMAGE;
                case ContentType.VIDEO: return AssetType.VIDEO;
                case ContentType.SOUND: return AssetType.AUDIO;
                case ContentType.HTML_GAME: return AssetType.ZIP;
                default: return AssetType.LINK;
            }
        }

        /// <summary>
        /// Empty values give no asset. A value starting with a slash is joined to the engine path
        /// with one slash between them, so "/img/a.png" under "base/engine/" becomes
        /// "base/engine/img/a.png". Other values are kept as they are, and an empty engine path
        /// leaves every value unchanged.
        /// </summary>
        private static Asset ParseAsset(string value, AssetType type, string gameEngineFullPath)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            if (!string.IsNullOrEmpty(gameEngineFullPath) && value.StartsWith("/"))
                value = gameEngineFullPath.TrimEnd('/') + value;
            return new Asset(value, type, null);
        }

        /// <summary>
        /// Empty text gives DateTime.MinValue. A whole number is handed to
        /// DateTimeUtils.GetDateTimeFromEpoch, and anything else is tried as an invariant-culture
        /// date string. Unreadable text also gives DateTime.MinValue, so callers see MinValue for
        /// both absent and bad dates.
        /// </summary>
        private static DateTime ParseDate(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DateTime.MinValue;
            long epochMillis;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out epochMillis))
                return DateTimeUtils.GetDateTimeFromEpoch(epochMillis);
            DateTime date;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private static int ParseInt(string value)
        {
            int result;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Names match case-insensitively after trimming, so " video " parses as VIDEO, while empty
        /// or unmatched text gives defaultValue. Enum.TryParse also accepts a numeric string and
        /// takes it as the underlying value.
        /// </summary>
        private static T ParseEnum<T>(string value, T defaultValue) where T : struct
        {
            T result;
            return !string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out result) ? result : defaultValue;
        }
    }
}
