using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Net;
using Elvator.UI.DoB;
using Elvator.UI.Master;
using Elvator.UI.NavBar;
using Elvator.UI.Onboarding.EN;
using GameServer;
using TaldeVex.Core.Controller;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The startup flows of issue 7, tapped through the booted App against the game server stand-in.
    /// (Boots the App itself until the shared AppDriver is in.)
    /// </summary>
    public class StartupFlowTests : IDisposable
    {
        readonly GameEngineServer server = new GameEngineServer();
        readonly string data = Path.Combine(Path.GetTempPath(), "elvator-startup-" + Guid.NewGuid().ToString("N"));

        public StartupFlowTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port, Path.Combine(AppContext.BaseDirectory, "campaigns.json"));
            Directory.CreateDirectory(Path.Combine(data, "Storage"));
            File.WriteAllText(Path.Combine(data, "Storage", "config_file_app_customisation.txt"), "DataController.GameEngineUrl=127.0.0.1:" + port + "/game-engine\n");
        }

        public void Dispose()
        {
            EngineHost.Reset();
            server.Stop();
        }

        void Boot()
        {
            EngineHost.Reset();
            // a new start of the app: the controllers and Com facades are made afresh from the phone's storage
            foreach (Type repository in new[] { typeof(ControllerRepository), typeof(TaldeVex.Backend.Com.ComRepository) })
                foreach (var field in repository.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
                    if (!field.IsInitOnly) field.SetValue(null, null);
            EngineHost.PersistentDataPath = data;
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("App"));
            EngineHost.RunFor(1.5f);
        }

        static GameObject Visible(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<UIButton>().Select(b => b.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        static void Tap(string name)
        {
            GameObject go = null;
            Assert.True(EngineHost.RunUntil(() => (go = Visible(name)) != null, 10f), "no visible " + name);
            UICamera.Notify(go, "OnClick", null);
            EngineHost.RunFor(0.5f);
        }

        static bool Shown(string name)
        {
            return EngineHost.RunUntil(() => Visible(name) != null, 5f);
        }

        static bool AtHome()
        {
            var nav = UnityEngine.Object.FindObjectOfType<NavBarViewController>();
            return nav != null && nav.Stack.StackCount > 0 && nav.Stack.Peek is Elvator.UI.Home.HomeViewController;
        }

        static void PickYear(int year)
        {
            var dob = ((DateOfBirthFlowController)UIControllerLibrary.Instance.DateOfBirth.Controller).dateOfBirth;
            Assert.True(EngineHost.RunUntil(() => dob.YearGrid != null, 10f), "no date of birth view");
            dob.YearGrid.GetComponent<UICenterOnChild>().CenterOn(dob.YearGrid.transform.Find(year.ToString()));
        }

        [Fact]
        public void AlphaFirstLaunchWalksToHomeAndTheServerHoldsDobAndGender()
        {
            Boot();
            Tap("ButtonImage");
            Tap("ButtonImage");
            PickYear(1990);
            Tap("ConfirmButton");
            Tap("FemaleButton");
            if (ControllerRepository.GetConfigControllerInstance().IsThemeSelectRequired) Tap("ConfirmButton");
            Assert.True(EngineHost.RunUntil(AtHome, 10f));

            string appId = ControllerRepository.GetPlayerControllerInstance().GetApplicationId();
            string sync = null;
            Assert.True(EngineHost.RunUntil(() =>
            {
                sync = new HttpClient().GetStringAsync(server.BaseUrl + "/player/getClientSync/applicationId=" + appId).Result;
                return sync.Contains("\"Gender\":\"Female\"");
            }, 15f), sync);
            Assert.Contains("\"Age\":" + (DateTime.Today.Year - 1990) + ",", sync);
        }

        [Fact]
        public void AnUnderAgeDateOfBirthIsRefusedWithThePopup()
        {
            Boot();
            Tap("ButtonImage");
            Tap("ButtonImage");
            PickYear(DateTime.Today.Year - 5);
            Tap("ConfirmButton");
            var popup = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToList();
            Assert.Contains("Invalid date", popup);
            Assert.Null(Visible("FemaleButton"));
        }

        [Fact]
        public void ASecondStartGoesThroughTheMicrophoneCheckStraightHome()
        {
            Boot();
            Tap("ButtonImage");
            Tap("ButtonImage");
            Tap("ConfirmButton");
            Tap("SkipButton");
            if (ControllerRepository.GetConfigControllerInstance().IsThemeSelectRequired) Tap("ConfirmButton");
            Assert.True(EngineHost.RunUntil(AtHome, 10f));

            Boot();
            Assert.True(EngineHost.RunUntil(AtHome, 10f));
        }

        [Fact]
        public void ADeniedMicrophoneShowsTheMicDeniedPage()
        {
            Boot();
            ((OnboardingFlowController)UIControllerLibrary.Instance.Onboarding_EN.Controller).micPermissions.debugMicPermissions = true;
            Tap("ButtonImage");
            Tap("ButtonImage");
            Assert.True(Shown("ContinueButton"));
            Tap("ContinueButton");
            Assert.True(Shown("ConfirmButton"));
        }
    }
}
