using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Elvator.Business.Domain.Model.PathFollowingGame;
using Elvator.Services;
using Elvator.UI.Game.ButtonPatterns;
using Elvator.UI.Games.PathFollowing;
using Elvator.UI.Master;
using Elvator.UI.Quiz;
using MisaTro.Services;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The games, played on the booted app (AppDriver) against the game server stand-in.
    /// </summary>
    [Collection("GameServer")]
    public class GameTests
    {
        /// <summary>
        /// Supplied by xUnit from the GameServer collection. It is shared by the tests that need no
        /// special data.
        /// </summary>
        private readonly GameServerFixture fixture;

        public GameTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Skips the first launch, then runs until HomeViewController is on top. On failure, the
        /// assert message carries a dump of the screen.
        /// </summary>
        private static AppDriver AtHome(GameServerFixture server)
        {
            var app = new AppDriver(server);
            app.PastFirstLaunch();
            Assert.True(app.RunUntil(() => app.Top is Elvator.UI.Home.HomeViewController), app.Screen());
            return app;
        }

        /// <summary>
        /// Reads the legacy quiz view's info label. It returns an empty string while the label is
        /// not yet bound, so RunUntil predicates can compare text without null checks.
        /// </summary>
        private static string Info()
        {
            QuizViewController quiz = (QuizViewController)UIMasterController.Instance.Library.QuizViewLegacy.Controller;
            return quiz.QuizInfoLabel != null ? quiz.QuizInfoLabel.text : "";
        }

        [Fact]
        public void TheQuizOfACueCountsTheAnswerGivenInTimeAndRefusesALateOne()
        {
            // The example data with the quiz's phases shortened, so that the test plays it in seconds.
            string data = Path.Combine(Path.GetTempPath(), "elvator-quiz-" + Guid.NewGuid().ToString("N") + ".json");
            JsonNode example = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
            // Every phase of every question becomes 500 ms, except the answer window, which is
            // 1500 ms.
            foreach (JsonNode question in example["games"][0]["Questions"]["Question"].AsArray())
                foreach (string phase in new[] { "QuestionGetReadyDuration", "QuestionDuration", "CheckingSuccessDuration", "ResultDuration", "AnswerDuration" })
                    question[phase] = phase == "AnswerDuration" ? 1500 : 500;
            // The first question gets a 2500 ms answer window, which gives time to tap B before
            // the window closes.
            example["games"][0]["Questions"]["Question"][0]["AnswerDuration"] = 2500;
            File.WriteAllText(data, example.ToJsonString());
            // The shared fixture is detached before a private one starts on the rewritten data.
            fixture.Detach();
            using var server = new GameServerFixture(data);
            using AppDriver app = AtHome(server);

            // Cue is expected to return false when the app is not listening for audio cues.
            Assert.True(app.Cue("4713"), "the app is not listening");
            Assert.True(app.RunUntil(() => Info() == "Where does the night train leave from?"), Info());
            Assert.True(app.RunUntil(() => app.Visible("AnswerBStateManager"), 5), app.Screen());
            Assert.Contains("Platform 3", app.Screen());
            // Taps answer B ("Platform 3"), which the test expects to be judged correct.
            UICamera.Notify(GameObject.Find("AnswerBStateManager"), "OnClick", null);
            Assert.True(app.RunUntil(() => Info() == "Correct!", 8), Info());

            // The answer time is up: a tap on another answer is refused.
            UICamera.Notify(GameObject.Find("AnswerAStateManager"), "OnClick", null);
            Assert.False(((QuizViewControllerLegacy)UIMasterController.Instance.Library.QuizViewLegacy.Controller).Answer.AnswerASelected);

            // Only the first of the three questions was answered, rightly, as the server stand-in judged it.
            Assert.True(app.RunUntil(() => Info().StartsWith("Game over"), 30), Info());
            Assert.StartsWith("Game over: 1 of 3 right. Score: ", Info());
            // The score is the last space-separated token of the "Game over" text, expected above
            // 1000.
            Assert.True(long.Parse(Info().Split(' ').Last()) > 1000);
        }

        [Fact]
        public void ThePosterScanPlaysTheFlexibleQuizAndItsCloseGoesBackToTheScanTab()
        {
            // The poster's game (the second of the example data) with its phases shortened.
            string data = Path.Combine(Path.GetTempPath(), "elvator-quiz-" + Guid.NewGuid().ToString("N") + ".json");
            JsonNode example = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
            // Index 1 is the poster's game. Here every phase, the answer window included, becomes
            // 500 ms.
            foreach (JsonNode question in example["games"][1]["Questions"]["Question"].AsArray())
                foreach (string phase in new[] { "QuestionGetReadyDuration", "QuestionDuration", "CheckingSuccessDuration", "ResultDuration", "AnswerDuration" })
                    question[phase] = 500;
            File.WriteAllText(data, example.ToJsonString());
            fixture.Detach();
            using var server = new GameServerFixture(data);
            using AppDriver app = AtHome(server);
            // The flexible quiz view is used here rather than the legacy one, so Info() does not
            // apply and its label is read directly.
            QuizViewController quiz = (QuizViewController)UIMasterController.Instance.Library.QuizViewFlexible.Controller;

            app.Tap("Scan_CloneButton");
            // The Scan tab's screen is captured so it can be compared after the quiz closes.
            string scanTab = app.Screen();
            app.Scan("poster_quiz");
            Assert.True(app.RunUntil(() => quiz.QuizInfoLabel != null && quiz.QuizInfoLabel.text.StartsWith("Game over"), 20), app.Screen());
            // The Scan button is expected to be hidden while the quiz shows.
            Assert.False(app.Visible("Scan_CloneButton"), app.Screen());
            app.Tap("CloseButton");
            // Closing is expected to return to exactly the screen captured before the scan.
            Assert.Equal(scanTab, app.Screen());
            Assert.True(app.Visible("CloudRecognition"), "the Scan tab's camera is off");
        }

        [Fact]
        public void ThePathFollowingGameScoresTheTiltAgainstTheTrack()
        {
            using AppDriver app = AtHome(fixture);
            // Campaign 104 carries the path-following game definition used for the expected score.
            Campaign campaign = ControllerRepository.GetCampaignsControllerInstance().GetCampaignById(104);
            float score = -1;
            NotificationCenter.NotificationHandler done = n => score = ((ElvatorNotification.PathFollowingGameDidComplete)n).score;
            NotificationCenter.AddObserver(done, typeof(ElvatorNotification.PathFollowingGameDidComplete));
            try
            {
                Assert.True(app.Cue("4714"), "the app is not listening");
                Assert.True(app.RunUntil(() => app.Screen().Contains("Keep the train on track!")), app.Screen());
                Assert.Contains("Keep the train on track!", app.Screen());
                // In the countdown a phone lying flat can't steer: the game says so until it is upright again.
                Assert.True(app.RunUntil(() => app.Visible("CountdownLabel"), 5), app.Screen());
                // Acceleration (0,0,-1) is the phone lying flat, and (0,-1,0) is upright.
                Input.acceleration = new Vector3(0, 0, -1);
                Assert.True(app.RunUntil(() => app.Screen().Contains("Hold the phone upright"), 1), app.Screen());
                Input.acceleration = new Vector3(0, -1, 0);
                Assert.True(app.RunUntil(() => !app.Visible("InvalidTiltLabel"), 1), app.Screen());
                Assert.True(app.RunUntil(() => app.Screen().Contains("Score: "), 20), app.Screen());
                Assert.Contains("Well driven!", app.Screen());

                // Held upright all along, against the track 30*sin(tick*pi/100) of 600 ticks: each tick
                // scores PlayScoreFactor/60 less its error (2..30 degrees off -> 0..1).
                IPathFollowingGameDef def = campaign.PathFollowingGameDef;
                // The phone stays upright, so each tick's error is the absolute track angle
                // rounded to 2 places. Worked example: at tick 0 the angle is 0, which scores the
                // full PlayScoreFactor/60. At tick 50 the angle is 30, which at or above
                // PlayMaxError scores 0.
                double expected = Enumerable.Range(0, 600).Sum(t =>
                    def.PlayScoreFactor / 60.0 * (1 - Math.Clamp((Math.Abs(Math.Round(30 * Math.Sin(t * Math.PI / 100), 2)) - def.PlayMinError) / (def.PlayMaxError - def.PlayMinError), 0, 1)));
                // The screen is expected to show the sum rounded, and the notification to carry it
                // within 0.1.
                Assert.Contains("Score: " + Math.Round(expected), app.Screen());
                Assert.True(app.RunUntil(() => score >= 0, 5));
                Assert.Equal(expected, score, 0.1);
                Assert.True(app.Visible("New_CloneButton"), app.Screen());
            }
            finally
            {
                NotificationCenter.RemoveObserver(done, typeof(ElvatorNotification.PathFollowingGameDidComplete));
            }
        }

        [Fact]
        public void TheButtonPatternsGameScoresTapsOnThePattern()
        {
            using AppDriver app = AtHome(fixture);
            // Goes straight to the button-patterns screen through UIMasterController. stateTime is
            // read only once the flow is in PFGFC_MAIN.
            UIMasterController.Instance.GoToButtonPatternsGameScreen();
            var flow = (ButtonPatternsGameFlowController)UIMasterController.Instance.Library.ButtonPatternsGameFlow.Controller;
            Assert.True(app.RunUntil(() => flow.state == ButtonPatternsGameFlowController.eButtonPatternsState.PFGFC_MAIN, 10));

            // The pattern data resource has a tap every two seconds from 2 s on: hit the first three.
            foreach (float beat in new[] { 2f, 4f, 6f })
            {
                // Taps within 0.02 s before each beat, then runs one frame so the tap is seen.
                Assert.True(app.RunUntil(() => flow.stateTime >= beat - 0.02f, 10));
                Input.Tap(Vector2.zero);
                EngineHost.Frame();
            }
            Assert.True(app.RunUntil(() => app.Visible("ContinueButton"), 35));
            var view = (ButtonPatternsGameViewController)UIMasterController.Instance.Library.ButtonPatternsGame.Controller;
            string[] result = view.FinalScoreText.text.Split('\n');
            Assert.InRange(float.Parse(result[1]), 250f, 300f);
            Assert.Equal(float.Parse(result[1]) * 100f / 1400f, float.Parse(result[2].TrimEnd('%')), 1);
            app.Tap("ContinueButton");
            Assert.False(app.Visible("ContinueButton"));

            // A held note of 1.5 s is worth 1.5 s of the held score (10 a second) in the perfect score.
            var held = new ButtonPatternsData(0.05f, 0.3f, 10f, 10f, 0f);
            // A hold from 1 s to 2.5 s plus a single tap at 4 s. Worked example: 1.5 s × 10 gives
            // 15 for the hold, and the tap's 10 makes the perfect score 25.
            held.Add(1f, 2.5f);
            held.Add(4f);
            held.CalculateScores();
            Assert.Equal(25f, held.perfectScore, 3);
        }
    }
}
