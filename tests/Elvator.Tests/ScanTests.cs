using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// On the booted app: the Scan tab asks the camera permission (the Android code grants it)
    /// and shows AR/ARController, whose camera (the Vuforia stand-in) sees a poster: the competition's
    /// AR target (campaign 103, poster_films) unlocks its content, a target of no campaign nothing.
    /// </summary>
    [Collection("GameServer")]
    public class ScanTests
    {
        private readonly GameServerFixture fixture;

        public ScanTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ScanningTheCompetitionsPosterUnlocksItAndAnotherPosterNothing()
        {
            using var app = new AppDriver(fixture);
            SocialTests.AtHome(app);
            app.Tap("Scan_CloneButton");
            Assert.True(app.Visible("CloudRecognition"), app.Screen());

            app.Scan("some_other_poster");
            app.Wait(1);
            Assert.DoesNotContain("Win a year of films", app.Screen());
            app.Scan("poster_films");
            Assert.True(app.RunUntil(() => app.Screen().Contains("Win a year of films")), app.Screen());
        }

        [Fact]
        public void WithTheCameraOffAScanUnlocksNothing()
        {
            using var app = new AppDriver(fixture);
            SocialTests.AtHome(app);
            app.Tap("Scan_CloneButton");
            Assert.True(app.Visible("CloudRecognition"), app.Screen());
            app.Wait(2);
            app.Tap("New_CloneButton");
            Assert.False(app.Visible("CloudRecognition"), app.Screen());
            app.Scan("poster_films");
            app.Wait(1);
            Assert.DoesNotContain("Win a year of films", app.Screen());
        }
    }
}
