using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// Issue 9 tapped through the booted App against the game server stand-in: the menu's settings,
    /// create account, sign in, change and forgotten password, and a setting kept over a restart.
    /// (Boots the App itself until the shared AppDriver is in.)
    /// </summary>
    public class AccountTests : IDisposable
    {
        readonly GameEngineServer server = new GameEngineServer();
        readonly string root = Path.Combine(Path.GetTempPath(), "elvator-account-" + Guid.NewGuid().ToString("N"));
        int port;

        public AccountTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port, Path.Combine(AppContext.BaseDirectory, "campaigns.json"));
        }

        public void Dispose()
        {
            EngineHost.Reset();
            server.Stop();
        }

        // A phone with its own data folder, past the onboarding, with the account items of issue 9.
        internal static void Boot(string data, int port)
        {
            EngineHost.Reset();
            // a new start of the app: the controllers and Com facades are made afresh from the phone's storage
            foreach (Type repository in new[] { typeof(TaldeVex.Core.Controller.ControllerRepository), typeof(TaldeVex.Backend.Com.ComRepository) })
                foreach (var field in repository.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
                    if (!field.IsInitOnly) field.SetValue(null, null);
            string storage = Path.Combine(data, "Storage");
            if (!Directory.Exists(storage))
            {
                Directory.CreateDirectory(storage);
                File.WriteAllText(Path.Combine(storage, "config_file_app_customisation.txt"),
                    "DataController.GameEngineUrl=127.0.0.1:" + port + "/game-engine\nStartup.OnboardingRequired=false\n" +
                    "Startup.DateOfBirthRequired=false\nStartup.GenderRequired=false\n" +
                    "Settings.Account.Items=DateOfBirth,Gender,CreateAccount,SignIn,ChangePassword\n");
            }
            EngineHost.PersistentDataPath = data;
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("App"));
            EngineHost.RunFor(2f);
        }

        internal static void Tap(string name)
        {
            GameObject go = UnityEngine.Object.FindObjectsOfType<UIButton>().Select(b => b.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            Assert.True(go != null, "no visible " + name);
            UICamera.Notify(go, "OnClick", null);
            EngineHost.RunFor(0.5f);
        }

        internal static void Type(string name, string text)
        {
            UIInput input = UnityEngine.Object.FindObjectsOfType<UIInput>().First(i => i.name == name && i.gameObject.activeInHierarchy);
            input.value = text;
            input.Submit();
        }

        internal static bool Shows(string text)
        {
            return EngineHost.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UILabel>()
                .Any(l => l.gameObject.activeInHierarchy && l.text == text), 5f);
        }

        // Fills the screen's e-mail and password and submits; answers the popup that comes with `title`.
        static void Submit(string email, string password, string title)
        {
            Type("EmailInput", email);
            Type("PasswordInput", password);
            Tap("SubmitButton");
            Assert.True(Shows(title), "no popup " + title);
            Tap("SingleButton");
        }

        string Phone(string name) { return Path.Combine(root, name); }

        void OpenSettings(string phone)
        {
            Boot(Phone(phone), port);
            Tap("BurgerButton");
            Tap("SettingsButton");
            Assert.True(Shows("Application"));
        }

        void CreateAccount(string phone, string email, string password)
        {
            OpenSettings(phone);
            Tap("CreateAccountButton");
            Submit(email, password, "Welcome");
        }

        [Fact]
        public void CreateAccountRefusesABadEmailAndAShortPasswordThenCreatesIt()
        {
            OpenSettings("a");
            Tap("CreateAccountButton");
            Submit("not-an-address", "secret1", "Invalid e-mail");
            Submit("ann@example.com", "abc", "Invalid password");
            Submit("ann@example.com", "secret1", "Welcome");
            Assert.True(Shows("Change password"));
        }

        [Fact]
        public void SignInFromAnotherPhoneRefusesAWrongPassword()
        {
            CreateAccount("a", "bea@example.com", "secret1");
            OpenSettings("b");
            Tap("SignInButton");
            Submit("bea@example.com", "wrong99", "Account not created");
            Submit("bea@example.com", "secret1", "Signed in");
            Assert.True(Shows("Change password"));
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPassword()
        {
            CreateAccount("a", "cid@example.com", "secret1");
            Tap("ChangePasswordButton");
            Type("CurrentPasswordInput", "wrong99");
            Type("NewPasswordInput", "newpass1");
            Tap("SubmitButton");
            Assert.True(Shows("Wrong password"));
            Tap("SingleButton");
            Type("CurrentPasswordInput", "secret1");
            Tap("SubmitButton");
            Assert.True(Shows("Password changed"));
            Tap("SingleButton");

            OpenSettings("b");
            Tap("SignInButton");
            Submit("cid@example.com", "newpass1", "Signed in");
        }

        [Fact]
        public void ForgottenPasswordAnswersAKnownAndAnUnknownAddress()
        {
            CreateAccount("a", "dee@example.com", "secret1");
            Tap("ChangePasswordButton");
            Tap("ForgotPasswordButton");
            Type("EmailInput", "nobody@example.com");
            Tap("SubmitButton");
            Assert.True(Shows("Invalid e-mail"));
            Tap("SingleButton");
            Type("EmailInput", "dee@example.com");
            Tap("SubmitButton");
            Assert.True(Shows("E-mail sent"));
        }

        [Fact]
        public void SoundTurnedOffStaysOffAfterARestart()
        {
            OpenSettings("a");
            Tap("SoundButton");
            Assert.True(Shows("Off"));
            OpenSettings("a");
            UILabel state = UnityEngine.Object.FindObjectsOfType<UILabel>().First(l => l.name == "SoundState");
            Assert.Equal("Off", state.text);
        }
    }
}
