/*
 * Drives the app through AppDriver against the game server fixture and checks the side menu's web
 * features. Each About sub-screen opens and returns, visit site shows a served page or an error
 * popup, and a cued HTML campaign loads its game page and posts scores to the server. Feedback
 * opens the e-mail composer, the movies tab shows a page naming the player, and the locate item
 * appears only when config enables it. Web views are found through UniWebView.Live, and every test
 * disposes its drivers.
 */
using System;
using System.Linq;
using AndroidPlugins;
using Elvator.UI.Shared;
using TaldeVex.Core.Controller;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Tapped through the booted App against the game server stand-in: About and its four
    /// screens, visit site (a served page and a failing one), an HTML game campaign and its score,
    /// feedback through the e-mail composer, the movies page, and the locate item config shows.
    /// </summary>
    [Collection("GameServer")]
    public class WebTests
    {
        private readonly GameServerFixture fixture;

        public WebTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Reuses the AccountTests helper to get past first launch; callers dispose the returned
        /// driver.
        /// </summary>
        private AppDriver Home()
        {
            var app = new AppDriver(fixture);
            AccountTests.PastFirstLaunch(app);
            return app;
        }

        /// <summary>
        /// Returns the first live web view that is showing, or null; tests poll it until its Html
        /// is non-null before reading the page.
        /// </summary>
        private static UniWebView Shown()
        {
            return UniWebView.Live.FirstOrDefault(w => w.Showing);
        }

        [Fact]
        public void AboutOpensEachOfItsScreensAndBack()
        {
            using AppDriver app = Home();
            app.Tap("BurgerButton");
            app.Tap("AboutElvatorButton");
            // Each pair is a button and a text its screen must show; after Back the About list
            // with CreditsButton must be visible before the next pair.
            foreach (var screen in new[] { ("CreditsButton", "Powered by Elvator"), ("FAQButton", "How does Elvator work?"),
                ("TAndCButton", "By using Elvator you agree to these terms."), ("PrivacyPolicyButton", "Privacy Policy") })
            {
                app.Tap(screen.Item1);
                Assert.True(AccountTests.Shows(app, screen.Item2), app.Screen());
                app.Back();
                Assert.True(app.Visible("CreditsButton"), app.Screen());
            }
            // This second Back leaves About itself and returns to the screen with the burger menu.
            app.Back();
            Assert.True(app.Visible("BurgerButton"), app.Screen());
        }

        [Fact]
        public void VisitSiteShowsTheServedPageAndAFailingUrlShowsThePopup()
        {
            using AppDriver app = Home();
            var palettes = UnityEngine.Object.FindObjectOfType<ElvatorPaletteLibrary>();
            // index.html is expected to load, while missing.html should fail and leave the popup
            // that the asserts after the loop check.
            foreach (string page in new[] { "index.html", "missing.html" })
            {
                // Points the default palette's visit-site address at the fixture's port, then
                // reskins so the menu uses the new address.
                palettes.defaultPalette.visitSiteURL = "http://127.0.0.1:" + fixture.Port + "/site/" + page;
                palettes.Controller.Reskin(palettes.defaultPalette);
                app.Tap("BurgerButton");
                app.Tap("VisitSiteButton");
                // Waits for either outcome, a loaded page or the SingleButton popup; && binds
                // tighter than ||.
                Assert.True(app.RunUntil(() => Shown() != null && Shown().Html != null || app.Visible("SingleButton")), app.Screen());
                if (page == "index.html")
                {
                    Assert.Contains("<title>Elvator</title>", Shown().Html);
                    // Back must close the web view so the next page starts from the menu with
                    // nothing showing.
                    app.Back();
                    Assert.Null(Shown());
                    Assert.True(app.Visible("BurgerButton"), app.Screen());
                }
            }
            // Only the failing page reaches here unclosed, so no view may be showing and the popup
            // text must be on screen.
            Assert.Null(Shown());
            Assert.Contains("Page unavailable", app.Screen());
        }

        [Fact]
        public void AnHtmlCampaignOpensItsGameWithTheCampaignAndTheChosenScoresReachTheServer()
        {
            using AppDriver app = Home();
            Assert.True(app.Cue("4715"));
            Assert.True(app.RunUntil(() => Shown() != null && Shown().Html != null), app.Screen());
            // The URL must start with the fixture's game page and a unique id, and its query must
            // carry the campaign id, version and score format.
            Assert.StartsWith("http://127.0.0.1:" + fixture.Port + "/site/game.html?_uniqueId=", Shown().url);
            Assert.Contains("campaignId=105&campaignVersion=1.2&scoreFormat=SCORE_BASED", Shown().url);
            Assert.Contains("<title>Popcorn Catcher</title>", Shown().Html);
            // two plays ending on two choices of the page: each score reaches the server
            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            app.Tap("silver");
            // RunUntil polls the server until campaign 105 holds 800; on failure the message is
            // the last score seen.
            Assert.True(app.RunUntil(() => fixture.Server.Score(appId, "105") == "800"), fixture.Server.Score(appId, "105"));
            app.Tap("bronze");
            // After the lower bronze score the server holds 300, so the later score is stored over
            // the higher one.
            Assert.True(app.RunUntil(() => fixture.Server.Score(appId, "105") == "300"), fixture.Server.Score(appId, "105"));
        }

        [Fact]
        public void FeedbackOpensTheComposerWithTheConfiguredAddress()
        {
            using AppDriver app = Home();
            // The count is taken first so the check holds even if earlier tests already opened the
            // composer.
            int opened = EmailComposer.Opened.Count;
            app.Tap("BurgerButton");
            app.Tap("FeedbackButton");
            Assert.Equal(opened + 1, EmailComposer.Opened.Count);
            // Only the start is checked, the address and subject; the body after them is left
            // free.
            Assert.StartsWith("mail(feedback@elvator.example, Elvator feedback, ", EmailComposer.Opened.Last());
        }

        [Fact]
        public void MoviesShowsTheServersPageForThisPlayer()
        {
            using var app = new AppDriver(fixture); // pointed at the server's port as --server does: the movies URL moves with it
            AccountTests.PastFirstLaunch(app);
            app.Tap("Movies_CloneButton"); // the side menu hides its own Movies item: the tab menu carries it
            Assert.True(app.RunUntil(() => Shown() != null && Shown().Html != null), app.Screen());
            Assert.Contains("<li>Night Train</li><li>Poster Quiz</li>", Shown().Html);
            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            // The page names the player by the first eight characters of the application id in
            // upper case, so an id starting abcdef12 shows Player ABCDEF12.
            Assert.Contains("Player " + appId.Substring(0, 8).ToUpperInvariant(), Shown().Html);
        }

        [Fact]
        public void LocateIsShownOnlyWhenConfigSaysAndOpensLocationSelection()
        {
            // The first driver runs with default config, where LocateButton stays hidden; it is
            // disposed before a second driver starts with the flag on.
            using (AppDriver app = Home())
            {
                app.Tap("BurgerButton");
                Assert.True(app.Visible("FeedbackButton") && !app.Visible("LocateButton"), app.Screen());
            }
            using var shown = new AppDriver(fixture, config: "CoreController.ShowLocateMenu=true");
            AccountTests.PastFirstLaunch(shown);
            shown.Tap("BurgerButton");
            shown.Tap("LocateButton");
            Assert.True(shown.Visible("SearchField"), shown.Screen());
        }

        [Fact]
        public void LocationFromTheMenuReturnsHomeOnceACityIsPicked()
        {
            // Config entries are key=value lines separated by a newline; here two keys are set.
            using var app = new AppDriver(fixture, config: "CoreController.ShowLocateMenu=true\nCityPicker.LocationSelection.Enabled=true");
            AccountTests.PastFirstLaunch(app);
            app.Tap("BurgerButton");
            app.Tap("LocateButton");
            app.Tap("ManualEntryButton");
            app.Tap("TopCity2");
            // The test passes only once home is on top and LocateMeButton is no longer visible.
            Assert.True(app.RunUntil(() => app.Top is Elvator.UI.Home.HomeViewController && !app.Visible("LocateMeButton")), app.Screen());
        }
    }
}
