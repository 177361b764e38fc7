using System;
using System.Linq;
using System.Threading;
using Elvator.Business.Com;
using MisaTro.Services;
using StandIns;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using UnityEngine;
using Xunit;
using static Elvator.Services.ElvatorNotification;

namespace Elvator.Tests
{
    /// <summary>
    /// Issue 12 through the Com facades and controllers against the game server stand-in: link, share
    /// and unlink with the Facebook, Twitter and WeChat stand-ins; push registration and a push
    /// trigger; calendar reminders through the LocalNotificationsManager stand-in.
    /// </summary>
    [Collection("GameServer")]
    public class SocialTests
    {
        private readonly GameServerFixture fixture;

        public SocialTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
            TestUser.CancelLogin = false;
        }

        private static SocialCom Social { get { return ComRepository.GetSocialComInstance(); } }

        private static string Await(Action<BaseRequest.RequestStatusChangedEventHandler> start, params string[] final)
        {
            string status = null;
            var done = new ManualResetEventSlim();
            start((s, e) => { status = e.NewStatus; if (final.Contains(e.NewStatus)) done.Set(); });
            done.Wait(TimeSpan.FromSeconds(10));
            return status;
        }

        private static string Link(bool link)
        {
            return Await(h => Social.RequestLinkToFacebook(h, link), "BINDING_SUCCEEDED", "BINDING_FAILED", "LOGIN_CANCELLED", "LOGIN_FAILED",
                "FETCH_DETAILS_FAILED", "LOGIC_FAILURE");
        }

        [Fact]
        public void LinkingFacebookBindsOnTheServerAndUnlinkingUnbinds()
        {
            Assert.Equal("BINDING_SUCCEEDED", Link(true));
            Assert.True(Social.IsFacebookLinked());
            Assert.Equal(TestUser.Name, Social.GetFacebookName());
            // the server answers an unbind of a network it holds no binding for with an error
            Assert.Equal("BINDING_SUCCEEDED", Link(false));
            Assert.False(Social.IsFacebookLinked());
        }

        [Fact]
        public void ACancelledLoginIsReportedAsCancelled()
        {
            ControllerRepository.GetSocialControllerInstance().Facebook.Logout();
            TestUser.CancelLogin = true;
            Assert.Equal("LOGIN_CANCELLED", Link(true));
            Assert.False(Social.IsFacebookLinked());
        }
            private static BasketItemCacheId UnlockCoupon()
        {
            ContentUnlocked unlocked = null;
            var heard = new ManualResetEventSlim();
            NotificationCenter.NotificationHandler handler = n => { unlocked = (ContentUnlocked)n; heard.Set(); };
            NotificationCenter.AddObserver(handler, typeof(ContentUnlocked));
            try
            {
                if (ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(101) == null)
                    Assert.True(ControllerRepository.GetCampaignsControllerInstance().UpdateCampaigns());
                ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(new TriggerEvent { TriggerType = TriggerType.AUDIOCUE, TriggerCueId = "4711" });
                Assert.True(heard.Wait(TimeSpan.FromSeconds(5)));
                return unlocked.basketItemCacheId;
            }
            finally
            {
                NotificationCenter.RemoveObserver(handler, typeof(ContentUnlocked));
            }
        }

        [Fact]
        public void AnUnlockedItemIsSharedToFacebookAndTwitterWithItsPrefilledText()
        {
            BasketItemCacheId id = UnlockCoupon();
            SocialCom.FacebookPrefillData fb = Social.GetFacebookPrefillDataForBasketItem(id);
            Assert.Equal("SHARE_SUCCEEDED", Await(h => Social.RequestShareToFacebook(fb, h), "SHARE_SUCCEEDED", "SHARE_FAILED", "SHARE_CANCELLED",
                "LOGIN_CANCELLED", "LOGIN_FAILED", "AUTHORIZE_PUBLISH_FAILED", "AUTHORIZE_PUBLISH_CANCELLED", "LOGIC_FAILURE"));
            Assert.Equal(fb.Name, (string)FB.Posts.Last()["name"]);
            Assert.Equal(fb.Link, (string)FB.Posts.Last()["link"]);

            string tweet = Social.GetTwitterPrefillDataForBasketItem(id);
            Assert.False(string.IsNullOrEmpty(tweet));
            Assert.Equal("SHARE_SUCCEEDED", Await(h => Social.RequestShareToTwitter(tweet, h), "SHARE_SUCCEEDED", "SHARE_FAILED", "SHARE_CANCELLED",
                "LOGIN_CANCELLED", "LOGIN_FAILED", "LOGIC_FAILURE"));
            Assert.Equal(tweet, TwitterManager.Tweets.Last());
        }

        [Fact]
        public void TwitterLinksWithTheSignedInUser()
        {
            Assert.Equal("BINDING_SUCCEEDED", Await(h => Social.RequestLinkToTwitter(h, true), "BINDING_SUCCEEDED", "BINDING_FAILED",
                "LOGIN_CANCELLED", "LOGIN_FAILED", "FETCH_DETAILS_FAILED", "LOGIC_FAILURE"));
            Assert.True(Social.IsTwitterLinked());
            Assert.Equal(TestUser.ScreenName, Social.GetTwitterScreenName());
        }

        [Fact]
        public void ALinkIsSharedToWechat()
        {
            Assert.Equal("SHARE_SUCCEEDED", Await(h => Social.RequestShareToWechat("Free popcorn", "Show this coupon", "http://example.invalid/p.png", "http://example.invalid/p", 0, h),
                "SHARE_SUCCEEDED", "SHARE_FAILED", "SHARE_CANCELLED", "APP_NOT_INSTALLED", "LOGIN_CANCELLED", "LOGIN_FAILED", "LOGIC_FAILURE"));
            Assert.Contains("link(Free popcorn http://example.invalid/p, 0)", AndroidPlugins.WechatManager.Shared);
        }
            private static ContentUnlocked AwaitUnlock(Action cause)
        {
            ContentUnlocked unlocked = null;
            var seen = new ManualResetEventSlim();
            NotificationCenter.NotificationHandler handler = n => { unlocked = (ContentUnlocked)n; seen.Set(); };
            NotificationCenter.AddObserver(handler, typeof(ContentUnlocked));
            try
            {
                cause();
                seen.Wait(TimeSpan.FromSeconds(5));
                return unlocked;
            }
            finally
            {
                NotificationCenter.RemoveObserver(handler, typeof(ContentUnlocked));
            }
        }

        [Fact]
        public void PushRegistrationSendsTheTokenAndAPushTriggerUnlocksOnceTheUIIsReady()
        {
            if (ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(103) == null)
                Assert.True(ControllerRepository.GetCampaignsControllerInstance().UpdateCampaigns());
            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            ControllerRepository.GetPushNotificationControllerInstance().RegisterForPush();
            Assert.True(SpinWait.SpinUntil(() => fixture.Server.PushToken(appId) == AndroidPlugins.PushToken.Current, 10000));

            // the app was opened from a push carrying campaign 103's trigger id
            AndroidPlugins.UnityPlayer.currentActivity.Extras["triggerCueId"] = "films_push";
            try
            {
                NotificationCenter.PostNotification(new CampaignCommandReceived());
                Assert.Null(AwaitUnlock(() => NotificationCenter.PostNotification(new UIReadyForEventsChanged { readyForEvents = false })));
                ContentUnlocked unlocked = AwaitUnlock(() => NotificationCenter.PostNotification(new UIReadyForEventsChanged { readyForEvents = true }));
                Assert.NotNull(unlocked);
                Assert.Equal(5003, unlocked.content.Id);
            }
            finally
            {
                AndroidPlugins.UnityPlayer.currentActivity.Extras.Remove("triggerCueId");
            }
        }

        [Fact]
        public void ACampaignReminderIsScheduledOnceAndThenFoundSet()
        {
            CampaignCom campaigns = ComRepository.GetCampaignCOMInstance();
            if (ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(101) == null)
                Assert.True(ControllerRepository.GetCampaignsControllerInstance().UpdateCampaigns());
            string reminderId;
            Assert.False(campaigns.TryGetReminderIdForCampaign(101, out reminderId));
            int scheduled = AndroidPlugins.LocalNotificationsManager.Scheduled.Count;
            Assert.True(campaigns.SetReminderForCampaign(101));
            Assert.Equal(scheduled + 1, AndroidPlugins.LocalNotificationsManager.Scheduled.Count);
            // the Home cell refuses a second reminder when one is found
            Assert.True(campaigns.TryGetReminderIdForCampaign(101, out reminderId));
        }
    }
}
