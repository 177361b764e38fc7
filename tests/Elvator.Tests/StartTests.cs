/*
 * Boots the whole app with AppDriver against the shared game server and follows it to Home. It
 * covers a first start and a second start over the same data, a start with no server, separate
 * application ids for two phones, and an update offer from a server whose data names a newer
 * client version. AssertAtHome waits for the Home controller to be on top, then checks that the
 * tab menu, the nav bar and two Home buttons are shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Elvator.UI.Home;
using Elvator.UI.Master;
using TaldeVex.Core.Controller;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// The App prefab booted on the frame loop, as the phone starts it, against the game
    /// server stand-in; a second start over the same data; a start with no server.
    /// </summary>
    [Collection("GameServer")]
    public class StartTests
    {
        private readonly GameServerFixture fixture;

        public StartTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static void AssertAtHome(AppDriver app)
        {
            // Only this first check waits; the checks after it expect Home to be fully built once
            // it is on top.
            Assert.True(app.RunUntil(() => app.Top is HomeViewController), app.Screen());
            Assert.True(app.Top.IsViewAdded);
            Assert.True(((JaldaTor.Control.UIViewController)UIMasterController.Instance.Library.TabMenu.Controller).IsViewAdded);
            Assert.True(app.NavBar.IsViewAdded);
            Assert.True(app.Visible("New_CloneButton") && app.Visible("BurgerButton"), app.Screen());
        }

        [Fact]
        public void FirstStartRunsTheStartupFlowToHomeAndASecondStartSkipsIt()
        {
            using var app = new AppDriver(fixture);
            Assert.Contains(app.Seen, n => n.StartsWith("Loader"));
            Assert.Contains("Welcome to Elvator", app.Screen());
            app.PastFirstLaunch();
            AssertAtHome(app);
            Assert.True(app.RunUntil(() => app.Screen().Contains("Free popcorn")), app.Screen());

            // Restart keeps the data folder, so the onboarding is skipped and the content fetched
            // on the first start is already there.
            app.Restart();
            Assert.DoesNotContain("Welcome to Elvator", app.Screen());
            AssertAtHome(app);
            Assert.Contains("Free popcorn", app.Screen());
        }

        [Fact]
        public void AppStartsWithoutTheServer()
        {
            using var app = new AppDriver(fixture, online: false);
            Assert.Contains("Welcome to Elvator", app.Screen());
            app.PastFirstLaunch();
            AssertAtHome(app);
            // With no server, Home shows without the campaign content.
            Assert.DoesNotContain("Free popcorn", app.Screen());
        }

        private static string ApplicationId(AppDriver app)
        {
            string id = null;
            // The id is assigned inside the condition, so it holds the value that ended the wait.
            Assert.True(app.RunUntil(() => (id = ControllerRepository.GetPlayerControllerInstance().GetApplicationId()) != null), "no application id");
            return id;
        }

        [Fact]
        public void TwoPhonesAreTwoPlayersOnTheServer()
        {
            string first;
            // The first phone is disposed before the second starts, and each gets its own data
            // folder and application id.
            using (var phone = new AppDriver(fixture))
                first = ApplicationId(phone);
            using var other = new AppDriver(fixture);
            Assert.NotEqual(first, ApplicationId(other));
        }

        [Fact]
        public void ADataFileNamingANewerClientVersionOffersTheUpdateOnceTheFirstPageIsReached()
        {
            // the example data, naming a client version above the config's 1.4
            string data = Path.Combine(Path.GetTempPath(), "elvator-update-" + Guid.NewGuid().ToString("N") + ".json");
            JsonNode example = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
            example["client"]["Version"] = "1.5";
            File.WriteAllText(data, example.ToJsonString());
            // The shared fixture's frame loop is stopped so the second fixture's engine can take
            // over.
            fixture.Detach();
            // This fixture has its own server on its own port, serving the edited data, and is
            // stopped when the test ends.
            using var server = new GameServerFixture(data);
            using var app = new AppDriver(server);
            const string offer = "A new version of Elvator is out.";
            string site = "http://127.0.0.1:" + server.Port + "/site/index.html";
            // the first launch: not over the onboarding, but once home is reached
            app.Wait(1f);
            // The app is left running for a second and allowed to settle, so an early offer would
            // have had time to show during the onboarding.
            app.Settle();
            Assert.DoesNotContain(offer, app.Screen());
            app.PastFirstLaunch();
            AssertAtHome(app);
            Assert.True(app.RunUntil(() => app.Screen().Contains(offer)), app.Screen());
            app.Tap("DoubleButtonLeft");
            // The offer's left button opens the server's site page in a visible web view.
            Assert.True(app.RunUntil(() => UniWebView.Live.Any(w => w.Showing && w.url == site)), app.Screen());
            // a second start: at once
            app.Restart();
            Assert.True(app.RunUntil(() => app.Screen().Contains(offer)), app.Screen());
            app.Tap("DoubleButtonLeft");
            Assert.True(app.RunUntil(() => UniWebView.Live.Any(w => w.Showing && w.url == site)), app.Screen());
        }
    }
}
