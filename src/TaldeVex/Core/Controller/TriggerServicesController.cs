/*
 * Decides whether an incoming trigger event unlocks anything. After announcing the event, it walks
 * the campaigns that are within their dates. In each campaign it takes the first trigger that
 * matches the event's type and cue and passes the confidence and blackout rules. Each match is
 * handed on in its own background thread. That thread announces the campaign and then starts a
 * path-following game or an on-demand game, or unlocks the campaign's running contents in sort
 * order. Blackout times are kept per trigger in a shared, locked dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Elvator.Services;
using MisaTro.Services;
using TaldeVex.Core.Native.SoundCue.Muffin;
using TaldeVex.Domain.Model;

namespace TaldeVex.Core.Controller
{
    /// <summary>
    /// Matches a trigger event (audio cue, AR target, push, feature, in-app event) against the
    /// triggers of the campaigns and hands the match on: the campaign's contents are unlocked
    /// (into the basket unless they are instant-only), games and AR scans are announced.
    /// </summary>
    public class TriggerServicesController : IBaseController
    {
        /// <summary>
        /// The time each trigger last passed the rules, keyed by CampaignTrigger equality. It is
        /// read and written only inside PassesRules, under a lock.
        /// </summary>
        private readonly Dictionary<CampaignTrigger, DateTime> lastTriggerTimes = new Dictionary<CampaignTrigger, DateTime>();

        public TriggerServicesController()
        {
        }

        public void Initialize()
        {
            Debug.LogInfo(this, "Initializing");
        }

        /// <summary>
        /// Returns true when the event matched a trigger of a running campaign.
        /// </summary>
        public bool EventTriggered(TriggerEvent triggerEvent)
        {
            // An event without a cue id can match nothing, so it is not even announced.
            if (triggerEvent == null || string.IsNullOrEmpty(triggerEvent.TriggerCueId))
                return false;
            Debug.LogInfo(this, "Event triggered: " + triggerEvent.TriggerType + " " + triggerEvent.TriggerCueId);
            NotificationCenter.PostNotification(new ElvatorNotification.OnTriggerEvent { sender = this, triggerEvent = triggerEvent });

            DateTime now = DateTime.Now;
            bool matched = false;
            foreach (Campaign campaign in ControllerRepository.GetCampaignsControllerInstance().GetCampaigns())
            {
                // DateTime.MinValue means no bound, so a campaign with neither date is always in
                // range. With now at 12:00, an EndDate of 11:59 skips the campaign.
                if ((campaign.StartDate != DateTime.MinValue && campaign.StartDate > now) || (campaign.EndDate != DateTime.MinValue && campaign.EndDate < now))
                    continue;
                if (campaign.Triggers == null)
                    continue;
                foreach (CampaignTrigger trigger in campaign.Triggers)
                {
                    // Matches runs first because PassesRules records the fire time. A trigger that
                    // doesn't match therefore never starts a blackout window.
                    if (!Matches(trigger, campaign, triggerEvent) || !PassesRules(trigger, triggerEvent, now))
                        continue;
                    matched = true;
                    trigger.ActualEvent = triggerEvent.ActualEvent;
                    // An unstamped event counts as heard now. Events other than Mufin add the
                    // trigger's TriggerOffset in milliseconds: a stamp of 12:00:00.000 with an
                    // offset of -2000 gives 11:59:58.000.
                    DateTime triggerTime = triggerEvent.TriggerTimeStamp == DateTime.MinValue ? now : triggerEvent.TriggerTimeStamp;
                    if (triggerEvent.TriggerType != TriggerType.AUDIOCUE_MUFIN)
                        triggerTime = triggerTime.AddMilliseconds(trigger.TriggerOffset);
                    // the unlock reaches the server: off the frame thread the cues and taps arrive on
                    Thread thread = new Thread(() =>
                    {
                        try { HandOn(campaign, trigger, triggerEvent, triggerTime); }
                        catch (Exception e) { Debug.LogError(this, "Trigger " + trigger.TriggerCueId + " not handed on: " + e); }
                    }) { IsBackground = true, Name = "TriggerHandOn" };
                    thread.Start();
                    Elvator.Core.AppController.Instance.debugInfo.AddThread(thread, "TriggerHandOn");
                    // Break ends only this campaign's trigger loop. The outer loop goes on, so one
                    // event can hand on several campaigns.
                    break;
                }
            }
            // Returns true as soon as any campaign matched, even though the hand-on threads run
            // later.
            return matched;
        }

        private static bool Matches(CampaignTrigger trigger, Campaign campaign, TriggerEvent triggerEvent)
        {
            string cue = triggerEvent.TriggerCueId;
            switch (triggerEvent.TriggerType)
            {
                case TriggerType.AR:
                case TriggerType.AR_META:
                    // AR and AR_META match each other in either direction; only the cue ids must
                    // agree.
                    return (trigger.TriggerType == TriggerType.AR || trigger.TriggerType == TriggerType.AR_META) && cue == trigger.TriggerCueId;
                case TriggerType.FEATURE:
                    // A FEATURE event also matches when its cue is the campaign id as text. For
                    // example, cue "42" fires any FEATURE trigger of campaign 42.
                    return trigger.TriggerType == TriggerType.FEATURE && (cue == trigger.TriggerCueId || cue == campaign.CampaignId.ToString());
                default:
                    return trigger.TriggerType == triggerEvent.TriggerType && cue == trigger.TriggerCueId;
            }
        }

        /// <summary>
        /// The blackout period (ms) since the trigger last fired, and the required confidence of a
        /// Mufin detection.
        /// </summary>
        private bool PassesRules(CampaignTrigger trigger, TriggerEvent triggerEvent, DateTime now)
        {
            MufinEvent mufinEvent = triggerEvent.ActualEvent as MufinEvent;
            // Only Mufin events are checked for confidence, and the level must be strictly above
            // the required one, so an equal level is rejected.
            if (mufinEvent != null && mufinEvent.ConfidenceLevel <= trigger.RequiredConfidenceLevel)
                return false;
            lock (lastTriggerTimes)
            {
                DateTime last;
                // With a BlackOutPeriod of 60000 and a last fire at 12:00:00, an event at 12:00:30
                // is rejected and one at 12:01:00 passes. A rejected event does not update the
                // time, so the window runs from the last accepted fire.
                if (trigger.BlackOutPeriod > 0 && lastTriggerTimes.TryGetValue(trigger, out last) && last.AddMilliseconds(trigger.BlackOutPeriod) > now)
                {
                    Debug.LogInfo(this, "Trigger " + trigger.TriggerCueId + " is in its blackout period");
                    return false;
                }
                // Checking and recording under one lock stops two concurrent events from both
                // getting through the same window.
                lastTriggerTimes[trigger] = now;
            }
            return true;
        }

        private void HandOn(Campaign campaign, CampaignTrigger trigger, TriggerEvent triggerEvent, DateTime triggerTime)
        {
            NotificationCenter.PostNotification(new ElvatorNotification.CampaignTriggered { sender = this, campaign = campaign });
            // Whether the event came from an AR scan decides below if a game starts at once or is
            // passed on as beginGame with the scan notification.
            bool ar = triggerEvent.TriggerType == TriggerType.AR || triggerEvent.TriggerType == TriggerType.AR_META;
            if (ar)
                NotificationCenter.PostNotification(new ElvatorNotification.AREventWasTriggered { sender = this });

            if (campaign.CampaignType == CampaignType.HTML_GAME)
                NotificationCenter.PostNotification(new ElvatorNotification.HTMLCampaignWasTriggered { sender = this, campaign = campaign, trigger = trigger, triggerTime = triggerTime });

            // Path-following and game campaigns return early, so their contents are never
            // unlocked. A GAME campaign with GameId 0 falls through to content unlocking.
            if (campaign.CampaignType == CampaignType.PATH_FOLLOWING && campaign.PathFollowingGameDef != null)
            {
                NotificationCenter.PostNotification(new ElvatorNotification.PathFollowingGameWasTriggered { sender = this, gameDefinition = campaign.PathFollowingGameDef, mode = Elvator.UI.Games.PathFollowing.GameMode.NORMAL, context = new PathFollowingSessionContext(campaign, trigger, triggerTime) });
                return;
            }

            if (campaign.CampaignType == CampaignType.GAME && campaign.GameId != 0)
            {
                long gameId = campaign.GameId;
                Action beginGame = () => ControllerRepository.GetCoreControllerInstance().GetNextGame(gameId, GameCategory.ElvatorOndemand);
                if (ar)
                    NotificationCenter.PostNotification(new ElvatorNotification.GameWasTriggeredByARScan { sender = this, isFlexible = campaign.FlexibleLayout, beginGame = beginGame });
                else
                    beginGame();
                return;
            }

            if (campaign.Contents == null)
                return;
            // Contents are filtered by the trigger time, not the current time, and are unlocked in
            // the order set by Content's own comparison.
            List<Content> contents = campaign.Contents.Values.Where(c => IsRunning(c, triggerTime)).ToList();
            contents.Sort();
            foreach (Content content in contents)
                UnlockContent(content, trigger, triggerTime);
        }

        private static bool IsRunning(Content content, DateTime time)
        {
            // Both bounds are inclusive, and MinValue leaves that side open.
            return (content.StartDate == DateTime.MinValue || content.StartDate <= time) && (content.EndDate == DateTime.MinValue || content.EndDate >= time);
        }

        private void UnlockContent(Content content, CampaignTrigger trigger, DateTime triggerTime)
        {
            BasketController basketController = ControllerRepository.GetBasketControllerInstance();
            BasketItem item;
            bool isNewItem;
            if (content.ActionType == ActionType.INSTANT_NO_BASKET)
            {
                // Instant-only contents skip the basket. A standalone item is built from the
                // application id, the content id, 0 and the content set id, and it never counts as
                // new.
                item = new BasketItem(new BasketItemCacheId(ControllerRepository.GetPlayerControllerInstance().GetApplicationId(), content.Id, 0, content.ContentSetId), content);
                isNewItem = false;
            }
            else
            {
                item = basketController.AddContent(content, trigger, triggerTime, out isNewItem);
            }
            // AddContent can return null, and then nothing is announced for that content.
            if (item == null)
                return;
            Debug.LogInfo(this, "Content unlocked: " + content.Title + ", new = " + isNewItem);
            // If the item holds no content, the notification carries the campaign's content
            // instead.
            NotificationCenter.PostNotification(new ElvatorNotification.ContentUnlocked { sender = this, content = item.Content ?? content, basketItemCacheId = item.BasketItemId, isNewItem = isNewItem, triggerTime = triggerTime });
        }
    }
}
