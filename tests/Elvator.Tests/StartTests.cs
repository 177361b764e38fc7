using System.Linq;
using Elvator.UI.Home;
using Elvator.UI.Master;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Issue 6: the App prefab booted on the frame loop, as the phone starts it, against the game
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

            app.Restart();
            Assert.DoesNotContain("Welcome to Elvator", app.Screen());
            AssertAtHome(app);
            Assert.Contains("Free popcorn", app.Screen());
        }

        [Fact]
        public void AnUpdateOfferedAtTheFirstLaunchWaitsForTheFirstPage()
        {
            using var app = new AppDriver(fixture);
            // what PlayerController posts when the client sync offers an update
            MisaTro.Services.NotificationCenter.PostNotification(new Elvator.Services.ElvatorNotification.AppUpdateAvailable
            {
                sender = this, state = TaldeVex.Domain.Model.ClientUpdateState.UPDATE, message = "A new version is out.",
                url = "http://127.0.0.1:" + fixture.Port + "/site/index.html"
            });
            app.Settle();
            Assert.DoesNotContain("A new version is out.", app.Screen());
            app.PastFirstLaunch();
            AssertAtHome(app);
            Assert.True(app.RunUntil(() => app.Screen().Contains("A new version is out.")), app.Screen());
            app.Tap("DoubleButtonLeft");
            Assert.True(app.RunUntil(() => UniWebView.Live.Any(w => w.Showing && w.url.EndsWith("/site/index.html"))), app.Screen());
        }

        [Fact]
        public void AppStartsWithoutTheServer()
        {
            using var app = new AppDriver(fixture, online: false);
            Assert.Contains("Welcome to Elvator", app.Screen());
            app.PastFirstLaunch();
            AssertAtHome(app);
            Assert.DoesNotContain("Free popcorn", app.Screen());
        }
    }
}
