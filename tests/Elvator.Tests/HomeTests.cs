/*
 * Drives the booted app through AppDriver against the shared game server fixture. It taps controls
 * by name and reads the visible screen text to check the home carousel, cinemode, cue unlocks, the
 * goodies list, coupons and competitions. Each test builds its own AppDriver, disposed by using,
 * and first walks onboarding with Start until the top controller is the home view. The helpers
 * wrap waits that several tests share: RunUntil polls a condition, and each assertion carries
 * app.Screen() as its message, so a failure shows what was on screen. Classes in the "GameServer"
 * collection share one fixture, and xUnit does not run them in parallel.
 */
using System.Linq;
using Elvator.UI.Cinemode;
using Elvator.UI.CompetitionEntry;
using Elvator.UI.ContentDetail;
using Elvator.UI.Coupon;
using Elvator.UI.Goodies;
using Elvator.UI.Home;
using Elvator.UI.Master;
using Elvator.UI.Scan;
using Elvator.UI.Shared;
using Elvator.UI.Social.CouponEntry;
using JaldaTor.Control;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Through the booted App against the game server stand-in: the home carousel and its
    /// calls to action, cinemode, an audio cue unlocking content into the goodies, the content
    /// detail, a coupon redeemed with its till code, a competition entered with an e-mail.
    /// </summary>
    [Collection("GameServer")]
    public class HomeTests
    {
        /// <summary>
        /// Shared by the whole collection and handed to every AppDriver, so the server state
        /// persists from one test to the next.
        /// </summary>
        readonly GameServerFixture fixture;

        public HomeTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        // A first start: onboarding, date of birth, gender and cinema confirmed through to the home page.
        AppDriver Start()
        {
            var app = new AppDriver(fixture);
            // The order is a preference: FirstOrDefault taps the first listed name that is
            // visible, so "ButtonImage" wins when it shows beside "ConfirmButton".
            string[] next = { "ButtonImage", "ConfirmButton", "SkipButton" };
            // At most eight taps. If onboarding never reaches home, the loop ends and the tests'
            // cast of app.Top to HomeViewController fails.
            for (int i = 0; i < 8 && !(app.Top is HomeViewController); i++)
                app.Tap(next.FirstOrDefault(app.Visible) ?? "no way on");
            return app;
        }

        // The microphone hears cue id: the unlock popup of its content shows (OK opens the content detail).
        static void Unlock(AppDriver app, string cue, string title)
        {
            // A false result from Cue means no microphone listener took the cue, so nothing can
            // unlock.
            Assert.True(app.Cue(cue), "the app is not listening");
            // Waits for the two-button unlock popup that names the content. In the tests,
            // "DoubleButtonRight" dismisses it and "DoubleButtonLeft" opens the detail.
            Assert.True(app.RunUntil(() => app.Visible("DoubleButtonRight") && app.Screen().Contains(title)), app.Screen());
        }

        static void Popup(AppDriver app, string text)
        {
            // Matches the text anywhere on screen, so it does not check which popup shows it.
            Assert.True(app.RunUntil(() => app.Screen().Contains(text)), app.Screen());
        }

        // The carousel's page dots: one a campaign, the one of the centred cell in the palette's key hue.
        static int ActiveDot(HomeViewController home)
        {
            // Exactly two dots because the carousel here holds two campaigns, "Free popcorn" and
            // "Win free films".
            Assert.Equal(2, home.pageDotSprites.Length);
            Color key = ((ElvatorPalette)UIPaletteController.CurrentPalette).keyHue;
            // Colour equality is exact. If no dot has the key hue, FindIndex returns -1 and the
            // index assertions fail.
            return System.Array.FindIndex(home.pageDotSprites, d => d.color.Equals(key));
        }

        [Fact]
        public void HomeShowsOneCampaignAtATimeAndASwipeBringsTheNextWhoseCallToActionRuns()
        {
            using AppDriver app = Start();
            var home = (HomeViewController)app.Top;
            string screen = app.Screen();
            Assert.Contains("Free popcorn", screen);
            Assert.DoesNotContain("Win free films", screen);
            // The first campaign is centred, so dot 0 is lit.
            Assert.Equal(0, ActiveDot(home));

            app.Tap("BackgroundButton");   // campaign 101: SCREEN
            Assert.IsType<CinemodeViewController>(app.Top);
            // Turns cinemode on. The master controller flag and the label change to offer turning
            // it off.
            app.Tap("SwitchButton");
            Assert.True(UIMasterController.Instance.CinemodeActive);
            Assert.Contains("Turn cinemode off", app.Screen());
            app.Tap("BackButton");

            // After one swipe the second campaign is centred alone and the lit dot moves from 0 to
            // 1.
            app.Swipe("BackgroundButton", true);
            screen = app.Screen();
            Assert.Contains("Win free films", screen);
            Assert.DoesNotContain("Free popcorn", screen);
            Assert.Equal(1, ActiveDot(home));
            app.Tap("BackgroundButton");   // campaign 103: SCAN
            Assert.IsType<ScanViewController>(app.Top);

            // The phone turned on another tab: the hidden home page stays hidden.
            app.Tap("Goodies_CloneButton");
            // An orientation change posted after leaving home is the event that could lay the
            // hidden home page out again.
            MisaTro.Services.NotificationCenter.PostNotification(new MisaTro.Services.JalnomexNotification.DeviceOrientationChanged());
            // Gives any relayout time to run before the check.
            app.Wait(2);
            Assert.False(app.Visible("BackgroundButton"), app.Screen());
        }

        [Fact]
        public void TheCarouselRollsOnToTheNextCampaignWhoseCallToActionRuns()
        {
            using AppDriver app = Start();
            var home = (HomeViewController)app.Top;
            home.period = 2f;   // 30 s on the phone
            // Both conditions are required, so a frame mid-roll that shows both campaigns does not
            // count. The wait is capped at 5 against a period of 2.
            Assert.True(app.RunUntil(() => app.Screen().Contains("Win free films") && !app.Screen().Contains("Free popcorn"), 5f), app.Screen());
            Assert.Equal(1, ActiveDot(home));
            app.Tap("BackgroundButton");   // campaign 103: SCAN
            Assert.IsType<ScanViewController>(app.Top);
        }

        [Fact]
        public void ACueUnlocksItsContentIntoTheGoodiesUnreadAndOpeningItMarksItRead()
        {
            using AppDriver app = Start();
            // Cue 4712 unlocks the competition content.
            Unlock(app, "4712", "Win a year of films");
            app.Tap("DoubleButtonRight");   // not now
            app.Tap("Goodies_CloneButton");
            // The cell's labels read title then "New" while the item is unread. After the detail
            // is opened, the same cell reads "Available".
            Assert.Contains("Win a year of films\nNew", app.Screen());

            // the cell of this goodie
            GoodiesCellViewController cell = Object.FindObjectsOfType<GoodiesCellViewController>().First(c => c.TitleLabel.text == "Win a year of films");
            // The cell is found by its title label and clicked directly, since several cells share
            // control names.
            UICamera.Notify(cell.SlideContainer.gameObject, "OnClick", null);
            // Lets the page transition finish before app.Top is checked.
            app.Settle();
            Assert.IsType<ContentDetailViewController>(app.Top);
            Assert.Contains("Enter with your e-mail address.", app.Screen());
            app.Tap("BackButton");
            Assert.Contains("Win a year of films\nAvailable", app.Screen());
        }

        [Fact]
        public void AGoodieSwipedLeftIsDeletedAndStaysGoneAfterASecondStart()
        {
            using AppDriver app = Start();
            Unlock(app, "4711", "Free popcorn");
            app.Tap("DoubleButtonRight");
            app.Tap("Goodies_CloneButton");
            // the cells of this goodie
            int Cells() => Object.FindObjectsOfType<GoodiesCellViewController>().Count(c => c.IsViewLoaded && c.TitleLabel.text == "Free popcorn");
            int before = Cells();
            GoodiesCellViewController cell = Object.FindObjectsOfType<GoodiesCellViewController>().First(c => c.IsViewLoaded && c.TitleLabel.text == "Free popcorn");
            // A 300-unit leftward drag slides the cell open to reveal its delete button.
            UICamera.Swipe(cell.SlideContainer.gameObject, new Vector2(-300f, 0f));
            app.Settle();
            app.Tap("DeleteButton");
            // Compared with before - 1 rather than zero, so the check holds however many popcorn
            // goodies earlier tests left.
            Assert.Equal(before - 1, Cells());

            // After a restart the deletion must come back from storage, not from memory.
            app.Restart();
            app.Tap("Goodies_CloneButton");
            Assert.Equal(before - 1, Cells());
        }

        [Fact]
        public void ACouponIsRedeemedWithItsTillCodeAndTheDetailThenNoLongerOffersRedeem()
        {
            using AppDriver app = Start();
            Unlock(app, "4711", "Free popcorn");
            // Opens the content detail, whose action button leads to the till code entry.
            app.Tap("DoubleButtonLeft");   // OK: the content detail
            app.Tap("ActionButton");
            Assert.IsType<CouponEntryViewController>(app.Top);
            // "POP" is the till code this coupon accepts.
            app.Type("CouponEntryInput", "POP");
            app.Tap("ActionButton");
            Popup(app, "Your coupon Free popcorn has been redeemed.");
            app.Tap("SingleButton");
            Assert.IsType<ContentDetailViewController>(app.Top);
            // A redeemed coupon no longer offers its action.
            Assert.False(app.Visible("ActionButton"), app.Screen());
        }

        [Fact]
        public void AScannedCouponIsDeliveredWhenOpenedAndShowsTheCodeTheServerIssued()
        {
            using AppDriver app = Start();
            Unlock(app, "4782", "Free drink");
            app.Tap("DoubleButtonLeft");
            app.Tap("ActionButton");
            Assert.True(app.RunUntil(() => app.Top is CouponViewController), app.Screen());
            // The server's code shows on its own line: "182-5182-" then six digits.
            Assert.Matches(@"\n182-5182-\d{6}\n", app.Screen());
            Assert.True(app.Visible("BarcodeImage"), app.Screen());
        }

        [Fact]
        public void ACompetitionIsEnteredOnceWithAValidEmailAndAnInvalidOneIsRefusedBeforeAnyRequest()
        {
            using AppDriver app = Start();
            Unlock(app, "4712", "Win a year of films");
            app.Tap("DoubleButtonLeft");
            app.Tap("ActionButton");
            Assert.IsType<CompetitionEntryViewController>(app.Top);
            app.Type("EmailInput", "fan@example");   // the server would take it: the success below shows it was never sent
            app.Tap("SubmitButton");
            // Refused in the app. The later success proves the first address never reached the
            // server.
            Popup(app, "Please enter a valid e-mail address.");
            app.Tap("SingleButton");

            app.Type("EmailInput", "fan@example.com");
            app.Tap("SubmitButton");
            Popup(app, "You have entered the competition.");
            app.Tap("SingleButton");
            Assert.IsType<ContentDetailViewController>(app.Top);
            // A competition already entered offers no action button.
            Assert.False(app.Visible("ActionButton"), app.Screen());
        }
    }
}
