/*
 * Runs the booted app through AppDriver against the shared game server and checks social linking
 * and sharing, push start-up, reminders and analytics. It checks what the server stores and what
 * the recording classes collect: FB.Posts, TwitterManager.Tweets, WechatManager.Shared,
 * LocalNotificationsManager.Scheduled, EasyAnalytics.Sent and UmengNativePlugin.Calls. Those lists
 * keep growing over the run, so tests note a count first and then look only at entries after it,
 * or at the last one. AtHome gets past the first-launch screens, and PremiereDetail also unlocks
 * campaign 181's content by its cue and opens its detail screen.
 */
using System;
using System.Linq;
using AndroidPlugins;
using Elvator.Business.Com;
using StandIns;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using TaldeVex.Domain.Request;
using Xunit;
using static Elvator.Services.ElvatorNotification;

namespace Elvator.Tests
{
    /// <summary>
    /// On the booted app against the game server stand-in: link and unlink Facebook in the
    /// settings, a cancelled login, sharing an unlocked coupon to Facebook and Twitter (SocialCom), push
    /// registration and a push's trigger, a campaign reminder, and the analytics the stand-ins record.
    /// </summary>
    [Collection("GameServer")]
    public class SocialTests
    {
        private readonly GameServerFixture fixture;

        public SocialTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
            // xunit makes a new instance for each test, so this resets the cancel flag that an
            // earlier test may have set.
            TestUser.CancelLogin = false;
        }

        // Past the first-launch screens once the first of them shows.
        internal static void AtHome(AppDriver app)
        {
            // RunUntil returns false when its wait ends without the condition, and the screen text
            // is then shown as the failure message.
            Assert.True(app.RunUntil(() => app.Visible("ButtonImage")), app.Screen());
            app.PastFirstLaunch();
            Assert.True(app.RunUntil(() => app.Visible("Scan_CloneButton")), app.Screen());
        }

        /// <summary>
        /// Read fresh each time, so it is the id of whichever app is running now.
        /// </summary>
        private static string AppId { get { return ControllerRepository.GetPlayerControllerInstance().GetApplicationId(); } }

        /// <summary>
        /// Null while the server holds no Facebook binding for the current application.
        /// </summary>
        private string FacebookBinding { get { return fixture.Server.SocialBinding(AppId, RegistrationType.FACEBOOK.ToString()); } }

        [Fact]
        public void FacebookIsLinkedInTheSettingsOnTheServerAndUnlinked()
        {
            using AppDriver app = AccountTests.OpenSettings(fixture);
            app.Tap("FacebookButton");
            // The first tap links and the second unlinks. Each time the test polls the server, not
            // the screen, because the binding is stored there.
            Assert.True(app.RunUntil(() => FacebookBinding == TestUser.Id), app.Screen());
            Assert.True(AccountTests.Shows(app, "Unlink"), app.Screen());
            app.Tap("FacebookButton");
            Assert.True(app.RunUntil(() => FacebookBinding == null), app.Screen());
            Assert.True(AccountTests.Shows(app, "Link"), app.Screen());
        }

        [Fact]
        public void ACancelledFacebookLoginIsReportedAsCancelledNotAsAFailure()
        {
            using AppDriver app = AccountTests.OpenSettings(fixture);
            // Logging out first makes the link request go through a login, which TestUser then
            // cancels.
            ControllerRepository.GetSocialControllerInstance().Facebook.Logout(); // a new phone: nobody signed in
            TestUser.CancelLogin = true;
            string status = null;
            ComRepository.GetSocialComInstance().RequestLinkToFacebook((s, e) => status = e.NewStatus, true);
            // The status from the callback must become LOGIN_CANCELLED. The last status seen is
            // the failure message.
            Assert.True(app.RunUntil(() => status == BaseRequest.SocialNetworkLinkStatus.LOGIN_CANCELLED), status);
            app.Tap("FacebookButton");
            // After a cancelled login, the button must not report the account as not linked, and
            // the server holds no binding.
            Assert.DoesNotContain("Not linked", app.Screen());
            Assert.Null(FacebookBinding);
        }

        [Fact]
        public void AnUnlockedCouponIsSharedToFacebookAndTwitterWithItsPrefilledText()
        {
            using var app = new AppDriver(fixture);
            AtHome(app);
            ContentUnlocked unlocked = null;
            // The observer keeps the first ContentUnlocked notification, which carries the basket
            // item the shares are built from.
            MisaTro.Services.NotificationCenter.NotificationHandler heard = n => unlocked = (ContentUnlocked)n;
            MisaTro.Services.NotificationCenter.AddObserver(heard, typeof(ContentUnlocked));
            ControllerRepository.GetTriggerServicesControllerInstance().EventTriggered(new TriggerEvent { TriggerType = TriggerType.AUDIOCUE, TriggerCueId = "4711" });
            Assert.True(app.RunUntil(() => unlocked != null));
            // The observer is removed once the content is in, so it does not outlive this test.
            MisaTro.Services.NotificationCenter.RemoveObserver(heard, typeof(ContentUnlocked));

            SocialCom social = ComRepository.GetSocialComInstance();
            app.Settle(); // the Facebook SDK finishes its Init on a frame, as on the phone before any share screen shows
            SocialCom.FacebookPrefillData fb = social.GetFacebookPrefillDataForBasketItem(unlocked.basketItemCacheId);
            string status = null;
            social.RequestShareToFacebook(fb, (s, e) => status = e.NewStatus);
            Assert.True(app.RunUntil(() => status == "SHARE_SUCCEEDED"), status);
            // The post's description is the text prefilled for the basket item.
            Assert.Equal("I unlocked a free popcorn with Elvator", (string)FB.Posts.Last()["description"]);

            string tweet = social.GetTwitterPrefillDataForBasketItem(unlocked.basketItemCacheId);
            status = null;
            social.RequestShareToTwitter(tweet, (s, e) => status = e.NewStatus);
            Assert.True(app.RunUntil(() => status == "SHARE_SUCCEEDED"), status);
            // The tweet's prefilled text differs from the Facebook text only by the hashtag.
            Assert.Equal("I unlocked a free popcorn with #Elvator", TwitterManager.Tweets.Last());
        }

        // Campaign 181's content (shares, reminder) unlocked by its cue and opened in the content detail.
        private AppDriver PremiereDetail()
        {
            var app = new AppDriver(fixture);
            AtHome(app);
            // Cue returns false when the app is not listening for cues.
            Assert.True(app.Cue("4781"), "the app is not listening");
            Assert.True(app.RunUntil(() => app.Visible("DoubleButtonLeft") && app.Screen().Contains("Premiere night")), app.Screen());
            app.Tap("DoubleButtonLeft");
            // The caller owns the returned driver and disposes it.
            return app;
        }

        [Fact]
        public void TheDetailsFacebookButtonLinksFirstThenPostsTheContentsFacebookTexts()
        {
            using AppDriver app = PremiereDetail();
            Assert.All(new[] { "FacebookButton", "TwitterButton", "WechatButton", "ReminderButton" }, b => Assert.True(app.Visible(b), b));
            // Counting posts first allows up to 15 s for the tap to both link the account and
            // post.
            int posts = FB.Posts.Count;
            app.Tap("FacebookButton");
            Assert.True(app.RunUntil(() => FB.Posts.Count > posts, 15f), app.Screen());
            Assert.Equal(TestUser.Id, FacebookBinding);
            Assert.Equal("I am going to the Night Train premiere", (string)FB.Posts.Last()["description"]);
            Assert.Equal("Night Train premiere", (string)FB.Posts.Last()["name"]);
        }

        [Fact]
        public void TheDetailsTwitterButtonLinksFirstThenTweetsWhatTheComposerHolds()
        {
            using AppDriver app = PremiereDetail();
            app.Tap("TwitterButton");
            Assert.True(app.RunUntil(() => app.Visible("TweetTextInput")), app.Screen());
            Assert.Equal(TestUser.Id, fixture.Server.SocialBinding(AppId, RegistrationType.TWITTER.ToString()));
            // The composer opens prefilled, but the tweet sent is whatever the input holds when
            // ActionButton is tapped.
            Assert.Contains("[input TweetTextInput: Night Train premiere on 1 June #Elvator]", app.Screen());
            app.Type("TweetTextInput", "See you at the premiere #Elvator");
            app.Tap("ActionButton");
            // FacebookButton showing again means the composer has closed and the detail screen is
            // back.
            Assert.True(app.RunUntil(() => app.Visible("FacebookButton")), app.Screen());
            Assert.Equal("See you at the premiere #Elvator", TwitterManager.Tweets.Last());
        }

        [Fact]
        public void TheDetailsWechatButtonSharesTheContentsWechatLink()
        {
            using AppDriver app = PremiereDetail();
            int shared = AndroidPlugins.WechatManager.Shared.Count;
            app.Tap("WechatButton");
            Assert.True(app.RunUntil(() => AndroidPlugins.WechatManager.Shared.Count > shared), app.Screen());
            Assert.Equal("link(Night Train premiere, Opens on 1 June at Elvator Cinemas, http://example.invalid/premiere.png, http://example.invalid/premiere, 1)",
                AndroidPlugins.WechatManager.Shared.Last());
        }

        [Fact]
        public void TheDetailsReminderButtonSchedulesTheContentsAlertOnceAndThenSaysItIsSet()
        {
            using AppDriver app = PremiereDetail();
            int scheduled = AndroidPlugins.LocalNotificationsManager.Scheduled.Count;
            app.Tap("ReminderButton");
            // The second tap confirms the popup that the reminder tap opens.
            app.Tap("DoubleButtonLeft");   // OK: add it
            Assert.Equal(scheduled + 1, AndroidPlugins.LocalNotificationsManager.Scheduled.Count);
            Assert.Contains("Night Train premiere at Elvator Cinemas", AndroidPlugins.LocalNotificationsManager.Scheduled.Last());
            // the alert comes five minutes before the premiere (1 June 2040, 19:30)
            DateTime alert = DateTime.Parse(AndroidPlugins.LocalNotificationsManager.Scheduled.Last().Split(", ").Last().TrimEnd(')'));
            Assert.InRange(alert, new DateTime(2040, 6, 1, 19, 24, 55), new DateTime(2040, 6, 1, 19, 25, 5));
            // A second tap only says a reminder exists; the scheduled count stays one above where
            // it started.
            app.Tap("ReminderButton");
            Assert.Contains("You already have a reminder for this.", app.Screen());
            Assert.Equal(scheduled + 1, AndroidPlugins.LocalNotificationsManager.Scheduled.Count);
        }

        [Fact]
        public void TheStartRegistersForPushAndAPushsTriggerUnlocksItsContentOnceTheUIIsReady()
        {
            // the phone is opened from a push carrying campaign 103's trigger id
            AndroidPlugins.UnityPlayer.currentActivity.Extras["triggerCueId"] = "films_push";
            try
            {
                using var app = new AppDriver(fixture);
                // The start first registers the current push token with the server.
                Assert.True(app.RunUntil(() => fixture.Server.PushToken(AppId) == AndroidPlugins.PushToken.Current));
                // The pushed content must not show before the first-launch screens are passed.
                Assert.DoesNotContain("Win a year of films", app.Screen());
                AtHome(app);
                Assert.True(app.RunUntil(() => app.Screen().Contains("Win a year of films")), app.Screen());
            }
            finally
            {
                AndroidPlugins.UnityPlayer.currentActivity.Extras.Remove("triggerCueId");
            }
        }

        [Fact]
        public void ACampaignReminderIsScheduledOnceAndThenFoundSet()
        {
            using var app = new AppDriver(fixture);
            CampaignCom campaigns = ComRepository.GetCampaignCOMInstance();
            string reminderId;
            // Campaign 101 has no reminder before this test sets one.
            Assert.False(campaigns.TryGetReminderIdForCampaign(101, out reminderId));
            int scheduled = AndroidPlugins.LocalNotificationsManager.Scheduled.Count;
            Assert.True(campaigns.SetReminderForCampaign(101));
            Assert.Equal(scheduled + 1, AndroidPlugins.LocalNotificationsManager.Scheduled.Count);
            // the Home cell then shows "already set" instead of setting a second one
            Assert.True(campaigns.TryGetReminderIdForCampaign(101, out reminderId));
        }

        [Fact]
        public void ATappedHomeCellIsSentToGoogleAnalytics()
        {
            // Counted before the app starts, so events sent during the start are included.
            int google = EasyAnalytics.Sent.Count;
            using var app = new AppDriver(fixture);
            AtHome(app);
            app.Tap("BackgroundButton");
            Assert.Contains("view(UA-00000000-1, FeatureItem/Free popcorn/0/SCREEN)", EasyAnalytics.Sent.Skip(google));
        }

        [Fact]
        public void EachScreenShownSendsItsPageName()
        {
            int google = EasyAnalytics.Sent.Count;
            using var app = new AppDriver(fixture);
            AtHome(app);
            Assert.Contains("view(UA-00000000-1, OnboardingWelcome)", EasyAnalytics.Sent.Skip(google));
            Assert.Contains("view(UA-00000000-1, Home)", EasyAnalytics.Sent.Skip(google));
        }

        [Fact]
        public void UmengStartsWithTheConfigsKeysOnlyWhereConfigEnablesIt()
        {
            int umeng = UmengNativePlugin.Calls.Count;
            // This first app runs with only GOOGLE configured and is disposed before the second
            // starts. Umeng must not be initialised during this first run.
            using (new AppDriver(fixture, config: "AnalyticsController.Services=GOOGLE"))
                Assert.DoesNotContain(UmengNativePlugin.Calls.Skip(umeng), c => c.StartsWith("initUmengServices"));
            using var app = new AppDriver(fixture);
            AtHome(app);
            // With the default config, the start initialises Umeng and the Home page is reported
            // to it.
            Assert.Contains("initUmengServices(000000000000000000000000, ELVATOR)", UmengNativePlugin.Calls.Skip(umeng));
            Assert.Contains("analyticsOnPageStart(Home)", UmengNativePlugin.Calls.Skip(umeng));
        }
    }
}
