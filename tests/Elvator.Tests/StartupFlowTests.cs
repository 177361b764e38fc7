/*
 * Taps through the app's start-up screens against the shared game server by their button names. It
 * covers the default flow and the BETA flow, which is chosen through the config string given to
 * AppDriver. StartBeta brings a BETA first start to its location screen once the region has been
 * saved to storage; AssertCity then waits for Home and reads the current city. Some tests set
 * engine inputs directly: the year on the date-of-birth grid, the device position, whether
 * location is enabled, and the mic permission debug flag.
 */
using System;
using System.IO;
using System.Net.Http;
using Elvator.UI.DoB;
using Elvator.UI.Home;
using Elvator.UI.Master;
using Elvator.UI.Onboarding.EN;
using TaldeVex.Backend.Com;
using TaldeVex.Core.Controller;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The startup flows, tapped through the booted App against the game server stand-in.
    /// </summary>
    [Collection("GameServer")]
    public class StartupFlowTests
    {
        readonly GameServerFixture fixture;

        public StartupFlowTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        static void PickYear(AppDriver app, int year)
        {
            // The date-of-birth view's year grid may not exist yet, so the test waits for it
            // before centring.
            var dob = ((DateOfBirthFlowController)UIControllerLibrary.Instance.DateOfBirth.Controller).dateOfBirth;
            Assert.True(app.RunUntil(() => dob.YearGrid != null), "no date of birth view");
            // Centres the grid on the child named by the year, e.g. "1990", which selects that
            // year.
            dob.YearGrid.GetComponent<UICenterOnChild>().CenterOn(dob.YearGrid.transform.Find(year.ToString()));
        }

        static bool AtHome(AppDriver app)
        {
            return app.RunUntil(() => app.Top is HomeViewController);
        }

        // A first start under the BETA (CN) onboarding with the given settings, on its location screen once the region is in.
        static AppDriver StartBeta(GameServerFixture fixture, string settings)
        {
            // Extra settings are appended to the config string, so callers start them with "\n" to
            // put each on its own line.
            var app = new AppDriver(fixture, config: "Startup.OnboardingFlow=BETA" + settings);
            Assert.True(app.Screen().Contains("Scan posters"), app.Screen());
            app.Tap("ButtonImage");
            // The second tap waits until the region file exists in Storage, for up to 15 s.
            Assert.True(app.RunUntil(() => File.Exists(Path.Combine(app.DataPath, "Storage", "CityPickerController.Region.bin")), 15f), "no region");
            app.Tap("ButtonImage");
            return app;
        }

        static void AssertCity(AppDriver app, string name)
        {
            Assert.True(AtHome(app), app.Screen());
            Assert.Equal(name, ComRepository.GetCityPickerComInstance().GetCurrentCity().Name);
        }

        [Fact]
        public void AlphaFirstLaunchWalksToHomeAndTheServerHoldsDobAndGender()
        {
            using var app = new AppDriver(fixture);
            Assert.Contains("Welcome to Elvator", app.Screen());
            app.Tap("ButtonImage");
            Assert.Contains("Discover goodies", app.Screen());
            app.Tap("ButtonImage");
            PickYear(app, 1990);
            app.Tap("ConfirmButton");
            app.Tap("FemaleButton");
            Assert.Contains("Elvator Classic", app.Screen());
            app.Tap("NextButton");
            app.Tap("ConfirmButton");
            Assert.True(AtHome(app), app.Screen());
            Assert.Equal("1", ComRepository.GetAppThemeCOMInstance().GetAppTheme());

            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            string sync = null;
            Assert.True(app.RunUntil(() =>
            {
                // Polls the server's client sync over HTTP until the stored gender appears. The
                // last body read is the failure message.
                sync = new HttpClient().GetStringAsync(fixture.Server.BaseUrl + "/player/getClientSync/applicationId=" + appId).Result;
                return sync.Contains("\"Gender\":\"Female\"");
            }, 15f), sync);
            // The age is checked against the year difference from 1990 only.
            Assert.Contains("\"Age\":" + (DateTime.Today.Year - 1990) + ",", sync);
        }

        [Fact]
        public void AnUnderAgeDateOfBirthIsRefusedWithThePopup()
        {
            using var app = new AppDriver(fixture);
            app.Tap("ButtonImage");
            app.Tap("ButtonImage");
            // A year five years back gives an under-age date of birth.
            PickYear(app, DateTime.Today.Year - 5);
            app.Tap("ConfirmButton");
            Assert.Contains("Invalid date", app.Screen());
            // The refusal keeps the flow off the gender screen.
            Assert.False(app.Visible("FemaleButton"));
        }

        [Fact]
        public void ASecondStartGoesThroughTheMicrophoneCheckStraightHome()
        {
            using var app = new AppDriver(fixture);
            app.PastFirstLaunch();
            Assert.True(AtHome(app), app.Screen());

            app.Restart();
            Assert.True(AtHome(app), app.Screen());
            Assert.DoesNotContain("Elvator Classic", app.Screen());
        }

        [Fact]
        public void ADeniedMicrophoneShowsTheMicDeniedPage()
        {
            using var app = new AppDriver(fixture);
            ((OnboardingFlowController)UIControllerLibrary.Instance.Onboarding_EN.Controller).micPermissions.debugMicPermissions = true;
            app.Tap("ButtonImage");
            app.Tap("ButtonImage");
            Assert.True(app.Visible("ContinueButton"), app.Screen());
            app.Tap("ContinueButton");
            Assert.True(app.Visible("ConfirmButton"), app.Screen());
        }

        [Fact]
        public void BetaOnboardingSearchesAndPicksACity()
        {
            using var app = StartBeta(fixture, "");
            Assert.Contains("London", app.Screen());
            app.Type("SearchField", "Lee");
            app.Tap("CityLabel");
            AssertCity(app, "LEEDS");
        }

        [Fact]
        public void LocateMeFindsTheCityOfTheDevicesPosition()
        {
            using var app = StartBeta(fixture, "\nCityPicker.LocationSelection.Enabled=true");
            // The device position is set before LocateMe is tapped; the city found must be
            // MANCHESTER.
            Input.location.lastData = new LocationInfo { latitude = 53.48f, longitude = -2.24f };
            app.Tap("LocateMeButton");
            AssertCity(app, "MANCHESTER");
        }

        [Fact]
        public void LocateMeWithTheLocationOffAsksForItAndOpensTheCityPicker()
        {
            using var app = StartBeta(fixture, "\nCityPicker.LocationSelection.Enabled=true");
            // With location turned off, LocateMe asks for permission first, and its single button
            // leads on to the city picker.
            Input.location.isEnabledByUser = false;
            app.Tap("LocateMeButton");
            Assert.Contains("Please allow Elvator to use your location", app.Screen());
            app.Tap("SingleButton");
            app.Tap("TopCity2");
            AssertCity(app, "GLASGOW");
        }

        [Fact]
        public void WithoutAConnectionManualEntryStillOpensTheCityPicker()
        {
            using var app = new AppDriver(fixture, online: false, config: "Startup.OnboardingFlow=BETA\nCityPicker.LocationSelection.Enabled=true");
            app.Tap("ButtonImage");
            app.Tap("ButtonImage");
            app.Tap("ManualEntryButton");
            app.Type("SearchField", "Lon");
            // Offline, a search finds no cities, and Back returns to the location screen.
            Assert.Contains("No cities found", app.Screen());
            app.Back();
            Assert.True(app.Visible("LocateMeButton"), app.Screen());
        }

        [Fact]
        public void ManualEntryOpensTheCityPicker()
        {
            using var app = StartBeta(fixture, "\nCityPicker.LocationSelection.Enabled=true");
            app.Tap("ManualEntryButton");
            Assert.Contains("Glasgow", app.Screen());
            app.Tap("TopCity2");
            AssertCity(app, "GLASGOW");
        }
    }
}
