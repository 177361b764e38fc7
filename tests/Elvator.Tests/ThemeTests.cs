/*
 * Boots the app through AppDriver past first launch to the home screen, then uses the side menu to
 * confirm another cinema and checks that the home background and one feature cell's title take
 * that palette's colours. Switching cinemode then darkens both, and after a restart the theme
 * colour is back while cinemode is not. A second test opens the cinema select, moves to the next
 * entry, leaves with Back, and expects the select to open on the classic entry again.
 */
using System.Linq;
using Elvator.UI.Home;
using Elvator.UI.Master;
using Elvator.UI.Shared;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Through the booted App: the cinema chosen (the app theme) and cinemode reskin the
    /// app with their palettes, and the theme is worn again at the next start; the cinema select opens on the current theme each time.
    /// </summary>
    [Collection("GameServer")]
    public class ThemeTests
    {
        /// <summary>
        /// Supplied by xUnit from the GameServer collection; each test hands it to a new AppDriver.
        /// </summary>
        readonly GameServerFixture fixture;

        public ThemeTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Returns a driver already on the home screen; if RunUntil never sees HomeViewController
        /// on top, the assert fails with the screen dump as its message. The caller owns the driver
        /// and disposes it.
        /// </summary>
        static AppDriver Home(GameServerFixture fixture)
        {
            var app = new AppDriver(fixture);
            app.PastFirstLaunch();   // Elvator Classic confirmed
            Assert.True(app.RunUntil(() => app.Top is HomeViewController), app.Screen());
            return app;
        }

        /// <summary>
        /// Sums the colour channels and ignores alpha, giving 0 to 3, so it is only good for
        /// telling which colour is darker: (0.2, 0.2, 0.2) gives 0.6, which is below 1.5 for (0.5,
        /// 0.5, 0.5).
        /// </summary>
        static float Brightness(Color c)
        {
            return c.r + c.g + c.b;
        }

        [Fact]
        public void ACinemaChosenAndThenCinemodeRecolourTheLabelsAndBackgrounds()
        {
            using AppDriver app = Home(fixture);
            var home = (HomeViewController)app.Top;
            // First throws if no loaded cell carries this title, which fails the test before any
            // colour is compared.
            HomeCellViewController cell = Object.FindObjectsOfType<HomeCellViewController>().First(c => c.IsViewLoaded && c.FeatureTitle.text == "Free popcorn");
            // These are captured before the theme changes so that the NotEqual asserts can show
            // the colours moved.
            Color classicBackground = home.HomeBG.color, classicTitle = cell.FeatureTitle.color;

            app.Tap("BurgerButton");
            app.Tap("SelectCinemaButton");
            app.Tap("NextButton");
            Assert.Contains("Elvator Night", app.Screen());
            app.Tap("ConfirmButton");
            // The expected colours come from the palette library rather than literals, so the test
            // follows whatever the palette asset holds.
            ElvatorPalette night = UIMasterController.Instance.GetComponent<ElvatorPaletteLibrary>().GetPalette("1");
            Assert.NotEqual(classicBackground, home.HomeBG.color);
            Assert.NotEqual(classicTitle, cell.FeatureTitle.color);
            Assert.Equal(night.deepBackground, home.HomeBG.color);
            Assert.Equal(night.primaryCopy, cell.FeatureTitle.color);

            app.Tap("BackgroundButton");   // campaign 101: cinemode
            app.Tap("SwitchButton");
            Assert.True(UIMasterController.Instance.CinemodeActive);
            // Strict less-than means cinemode must darken the colours, not merely change them.
            Assert.True(Brightness(home.HomeBG.color) < Brightness(night.deepBackground));
            Assert.True(Brightness(cell.FeatureTitle.color) < Brightness(night.primaryCopy));

            app.Restart();   // the theme is kept, cinemode is not
            // Home is read again from app.Top because the restarted app has its own controller;
            // the earlier home reference no longer applies.
            Assert.Equal(night.deepBackground, ((HomeViewController)app.Top).HomeBG.color);
        }

        [Fact]
        public void TheCinemaSelectOpensOnTheCurrentThemeAfterAChoiceLeftWithBack()
        {
            using AppDriver app = Home(fixture);
            app.Tap("BurgerButton");
            app.Tap("SelectCinemaButton");
            Assert.Contains("Elvator Classic", app.Screen());
            app.Tap("NextButton");
            Assert.Contains("Elvator Night", app.Screen());
            // Back leaves without confirming, so the theme stays classic and the next open must
            // show it again.
            app.Back();

            app.Tap("BurgerButton");
            app.Tap("SelectCinemaButton");
            Assert.Contains("Elvator Classic", app.Screen());
        }
    }
}
