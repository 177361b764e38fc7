using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Elvator.UI.Game.ButtonPatterns;
using Elvator.UI.Master;
using Elvator.UI.Quiz;
using GameServer;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The games, played on the booted app against the game server stand-in (the example data, its
    /// quiz's phases shortened so that a test plays it in seconds).
    /// </summary>
    public class GameTests : IDisposable
    {
        readonly GameEngineServer server = new GameEngineServer();
        readonly string data = Path.Combine(Path.GetTempPath(), "elvator-games-" + Guid.NewGuid().ToString("N"));

        public GameTests()
        {
            Directory.CreateDirectory(data);
            JsonNode example = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
            foreach (JsonNode question in example["games"][0]["Questions"]["Question"].AsArray())
                foreach (string phase in new[] { "QuestionGetReadyDuration", "QuestionDuration", "CheckingSuccessDuration", "ResultDuration" })
                    question[phase] = 500;
            foreach (JsonNode question in example["games"][0]["Questions"]["Question"].AsArray())
                question["AnswerDuration"] = 1500;
            example["games"][0]["Questions"]["Question"][0]["AnswerDuration"] = 2500;
            File.WriteAllText(Path.Combine(data, "campaigns.json"), example.ToJsonString());
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port, Path.Combine(data, "campaigns.json"));

            EngineHost.Reset();
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.PersistentDataPath = Path.Combine(data, "app");
            Directory.CreateDirectory(Path.Combine(EngineHost.PersistentDataPath, "Storage"));
            File.WriteAllText(Path.Combine(EngineHost.PersistentDataPath, "Storage", "config_file_app_customisation.txt"),
                "DataController.GameEngineUrl=127.0.0.1:" + port + "/game-engine\n");
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("App"));
            // Through the onboarding to the home screen.
            for (int i = 0; i < 60 && Visible("New_CloneButton") == null; i++)
            {
                GameObject step = new[] { "ButtonImage", "ConfirmButton", "SkipButton" }.Select(Visible).FirstOrDefault(g => g != null);
                if (step != null) UICamera.Notify(step, "OnClick", null);
                EngineHost.RunFor(0.5f);
            }
            Assert.NotNull(Visible("New_CloneButton"));
        }

        public void Dispose()
        {
            EngineHost.Reset();
            server.Stop();
        }

        static GameObject Visible(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        static void Tap(string name)
        {
            Assert.True(EngineHost.RunUntil(() => Visible(name) != null, 10), "no " + name);
            UICamera.Notify(Visible(name), "OnClick", null);
            EngineHost.RunFor(0.3f);
        }

        static string Info()
        {
            QuizViewController quiz = (QuizViewController)UIMasterController.Instance.Library.QuizViewLegacy.Controller;
            return quiz.QuizInfoLabel != null ? quiz.QuizInfoLabel.text : "";
        }

        [Fact]
        public void TheQuizCountsTheAnswerGivenInTimeAndRefusesALateOne()
        {
            // The trigger of a quiz campaign asks for its game instance.
            ControllerRepository.GetCoreControllerInstance().GetNextGame(9001, GameCategory.ElvatorOndemand);
            Assert.True(EngineHost.RunUntil(() => Info() == "Where does the night train leave from?", 10), Info());
            Assert.True(EngineHost.RunUntil(() => Visible("AnswerBStateManager") != null, 5));
            Assert.Equal("Platform 3", Visible("AnswerBStateManager").GetComponentInChildren<UILabel>().text);
            Tap("AnswerBStateManager");
            Assert.True(EngineHost.RunUntil(() => Info() == "Correct!", 8), Info());

            // The answer time is up: a tap on another answer is refused.
            UICamera.Notify(Visible("AnswerAStateManager"), "OnClick", null);
            var legacy = (QuizViewControllerLegacy)UIMasterController.Instance.Library.QuizViewLegacy.Controller;
            Assert.False(legacy.Answer.AnswerASelected);

            // Only the first of the three questions was answered, rightly, as the server stand-in judged it.
            Assert.True(EngineHost.RunUntil(() => Info().StartsWith("Game over"), 30), Info());
            Assert.StartsWith("Game over: 1 of 3 right. Score: ", Info());
            Assert.True(long.Parse(Info().Split(' ').Last()) > 1000);
        }
    
        [Fact]
        public void TheButtonPatternsGameScoresTapsOnThePattern()
        {
            UIMasterController.Instance.GoToButtonPatternsGameScreen();
            var flow = (ButtonPatternsGameFlowController)UIMasterController.Instance.Library.ButtonPatternsGameFlow.Controller;
            Assert.True(EngineHost.RunUntil(() => flow.state == ButtonPatternsGameFlowController.eButtonPatternsState.PFGFC_MAIN, 10));

            // The pattern data resource has a tap every two seconds from 2 s on: hit the first three.
            foreach (float beat in new[] { 2f, 4f, 6f })
            {
                Assert.True(EngineHost.RunUntil(() => flow.stateTime >= beat - 0.02f, 10));
                Input.Tap(Vector2.zero);
                EngineHost.Frame();
            }
            Assert.True(EngineHost.RunUntil(() => Visible("ContinueButton") != null, 35));
            var view = (ButtonPatternsGameViewController)UIMasterController.Instance.Library.ButtonPatternsGame.Controller;
            string[] result = view.FinalScoreText.text.Split('\n');
            Assert.InRange(float.Parse(result[1]), 250f, 300f);
            Assert.Equal(float.Parse(result[1]) * 100f / 1400f, float.Parse(result[2].TrimEnd('%')), 1);
            Tap("ContinueButton");
            Assert.Null(Visible("ContinueButton"));
        }
    }
}
