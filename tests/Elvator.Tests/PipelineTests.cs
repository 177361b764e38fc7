/*
 * Exercises the campaign, trigger and basket pipeline through the ComRepository and
 * ControllerRepository singletons, without any UI. The constructor attaches the fixture and loads
 * campaigns only when campaign 101 is not already known. HearCue injects a decoder event and waits
 * for a ContentUnlocked notification. Await starts a request and blocks until its status handler
 * reports one of the given final statuses. The basket lives in those singletons, so items unlocked
 * by one test are still there in the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Elvator.Services;
using static Elvator.Services.ElvatorNotification;
using MisaTro.Services;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Native.SoundCue.Intrasonics;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// The campaign -> trigger -> basket pipeline through the Com facades, against the game server
    /// stand-in of the shared fixture (campaign 101: audio cue 4711 unlocks the coupon content 5001).
    /// </summary>
    [Collection("GameServer")]
    public class PipelineTests
    {
        /// <summary>
        /// Static because xUnit builds a new class instance for every test, so the check and the
        /// download run under one lock.
        /// </summary>
        private static readonly object Gate = new object();

        public PipelineTests(GameServerFixture fixture)
        {
            fixture.Attach();
            lock (Gate)
            {
                // Downloads only when campaign 101 is missing, and fails the test if the update
                // reports false.
                if (ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(101) == null)
                    Assert.True(ControllerRepository.GetCampaignsControllerInstance().UpdateCampaigns());
            }
        }

        private static ContentUnlocked HearCue(string cueId)
        {
            ContentUnlocked unlocked = null;
            var heard = new ManualResetEventSlim();
            // Runs on whatever thread posts the notification. The event lets the test thread wait
            // for it.
            NotificationCenter.NotificationHandler handler = n => { unlocked = (ContentUnlocked)n; heard.Set(); };
            NotificationCenter.AddObserver(handler, typeof(ContentUnlocked));
            try
            {
                // Called only so the sound cue controller exists before the event arrives. Its
                // result is unused.
                ControllerRepository.GetSoundCueControllerInstance();
                // The decoder message is "ID_EVENT:" followed by the cue id and the current Unix
                // time in milliseconds, for example "ID_EVENT:4711:" and then the clock.
                EngineHost.SendMessage(IntrasonicsEventListener.listenerCallbackRefName, "onIntrasonicsDecoderEvent",
                    "ID_EVENT:" + cueId + ":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                // Waits up to five seconds. On timeout unlocked stays null, which
                // CueOutsideAnyTriggerUnlocksNothing relies on.
                heard.Wait(TimeSpan.FromSeconds(5));
                return unlocked;
            }
            finally
            {
                // Removed in finally so a handler from one test never catches a later test's
                // unlock.
                NotificationCenter.RemoveObserver(handler, typeof(ContentUnlocked));
            }
        }

        private static BasketItem UnlockedCoupon()
        {
            ContentUnlocked unlocked = HearCue("4711");
            Assert.NotNull(unlocked);
            // The notification's cache id is the key for the new basket item.
            return ControllerRepository.GetBasketControllerInstance().GetBasketItemById(unlocked.basketItemCacheId);
        }

        /// <summary>
        /// start gets the status handler and returns something ignored. Every status change is
        /// recorded, but only a final one releases the wait.
        /// </summary>
        private static string Await(Func<BaseRequest.RequestStatusChangedEventHandler, object> start, params string[] final)
        {
            string status = null;
            var done = new ManualResetEventSlim();
            start((s, e) => { status = e.NewStatus; if (final.Contains(e.NewStatus)) done.Set(); });
            // After ten seconds without a final status, the last status seen (or null) is returned
            // and fails the caller's equality check.
            done.Wait(TimeSpan.FromSeconds(10));
            return status;
        }

        [Fact]
        public void CampaignsAreDownloadedAndFeaturedListed()
        {
            List<Campaign> featured = ComRepository.GetCampaignCOMInstance().GetFeaturedCampaigns();
            Assert.Contains(featured, c => c.CampaignId == 101 && c.PromoTitle == "Free popcorn");
            // Campaign 102 exists but is not featured.
            Assert.DoesNotContain(featured, c => c.CampaignId == 102);
        }

        [Fact]
        public void AudioCueUnlocksContentIntoBasket()
        {
            ContentUnlocked unlocked = HearCue("4711");
            Assert.NotNull(unlocked);
            Assert.Equal(5001, unlocked.content.Id);
            Assert.Equal(5001, unlocked.basketItemCacheId.ContentId);
            Assert.NotNull(ComRepository.GetBasketCOMInstance().GetContent(unlocked.basketItemCacheId));
        }

        [Fact]
        public void CueOutsideAnyTriggerUnlocksNothing()
        {
            // Counted before and after, since earlier tests may already have filled the basket.
            int before = ComRepository.GetBasketCOMInstance().GetBasketItemsList(null).Count;
            Assert.Null(HearCue("999999"));
            Assert.Equal(before, ComRepository.GetBasketCOMInstance().GetBasketItemsList(null).Count);
        }

        [Fact]
        public void BasketItemIsUnreadThenReadAndSurvivesRestart()
        {
            BasketItem item = UnlockedCoupon();
            BasketCom basket = ComRepository.GetBasketCOMInstance();
            Assert.Contains(basket.GetBasketItemsList(null), i => i.BasketItemId.Equals(item.BasketItemId) && !i.Read);
            Assert.True(basket.SetRead(item.BasketItemId));

            // A second controller initialized from storage stands for an app restart. It must see
            // the read flag that SetRead set.
            var restarted = new BasketController();
            restarted.Initialize();
            BasketItem reloaded = restarted.GetBasketItemById(item.BasketItemId);
            Assert.NotNull(reloaded);
            Assert.True(reloaded.Read);
            Assert.Equal(5001, reloaded.Content.Id);
        }

        [Fact]
        public void CouponIsDeliveredAndRedeemed()
        {
            BasketItem item = UnlockedCoupon();
            BasketCom basket = ComRepository.GetBasketCOMInstance();
            // Failure statuses are listed as final too, so a failure ends the wait at once and
            // fails the equality check instead of waiting out the timeout.
            Assert.Equal(DeliverCoupon.RequestStatus.SUCCESS, Await(h => basket.RequestDeliverCoupon(h, item.BasketItemId),
                DeliverCoupon.RequestStatus.SUCCESS, DeliverCoupon.RequestStatus.LOGIC_FAILURE, DeliverCoupon.RequestStatus.CONNECTION_FAILURE));
            // Delivery alone leaves the coupon DELIVERED, not consumed.
            Assert.Equal(RedeemStatus.DELIVERED, ControllerRepository.GetBasketControllerInstance().GetBasketItemCoupon(item.BasketItemId).RedeemStatus);

            // "POP" is the till code. BAD_CODE is final so a wrong code ends the wait.
            Assert.Equal(DeliverAndRedeemCoupon.RequestStatus.SUCCESS, Await(h => basket.RequestDeliverAndRedeemCoupon(h, item.BasketItemId, "POP"),
                DeliverAndRedeemCoupon.RequestStatus.SUCCESS, DeliverAndRedeemCoupon.RequestStatus.LOGIC_FAILURE, DeliverAndRedeemCoupon.RequestStatus.CONNECTION_FAILURE,
                DeliverAndRedeemCoupon.RequestStatus.BAD_CODE));
            Assert.True(basket.IsConsumed(item.BasketItemId));
        }

        [Fact]
        public void CompetitionIsEnteredOnce()
        {
            BasketItem item = UnlockedCoupon();
            BasketCom basket = ComRepository.GetBasketCOMInstance();
            string[] final = { CompetitionEntry.RequestStatus.SUCCESS, CompetitionEntry.RequestStatus.BASKET_ITEM_CONSUMED, CompetitionEntry.RequestStatus.CONNECTION_FAILURE };
            // RequestCompetitionEntry returns nothing, so the lambda returns null for Await.
            Assert.Equal(CompetitionEntry.RequestStatus.SUCCESS, Await(h => { basket.RequestCompetitionEntry(item.BasketItemId, "fan@example.com", h); return null; }, final));
            // The same item entered twice: the second request reports the item consumed.
            Assert.Equal(CompetitionEntry.RequestStatus.BASKET_ITEM_CONSUMED, Await(h => { basket.RequestCompetitionEntry(item.BasketItemId, "fan@example.com", h); return null; }, final));
        }

        [Fact]
        public void CityPickerListsCitiesAndFindsCityForLocation()
        {
            CityPickerCom cities = ComRepository.GetCityPickerComInstance();
            Assert.True(ControllerRepository.GetCityPickerControllerInstance().UpdateRegion(null));
            List<CityInfo> list = cities.GetCityList();
            Assert.NotEmpty(list);
            // The first city that has at least one location supplies a point known to lie in it.
            CityInfo first = list.First(c => c.Locations != null && c.Locations.Count > 0);
            TaldeVex.Domain.Model.LocationInfo spot = first.Locations[0];
            City found = cities.GetCityForLocationInfo(new MisaTro.Services.LocationInfo(spot.Latitude, spot.Longitude, 0f));
            Assert.NotNull(found);
            Assert.Equal(first.Name, found.Name);
            // A point at latitude -89 lies in no listed city, so the lookup returns null.
            Assert.Null(cities.GetCityForLocationInfo(new MisaTro.Services.LocationInfo(-89f, 0f, 0f)));
        }
    }
}
