/*
 * Drives the booted app through account and settings flows against the shared game server fixture,
 * and checks results on the text screen that AppDriver prints. OpenSettings, PastFirstLaunch and
 * Shows are internal static helpers that other tests in the assembly can reuse, and every
 * assertion waits through Shows. Each AppDriver boots in its own new data folder, so a second
 * driver acts as another phone that shares only the server's accounts. NewEmail keeps those
 * accounts from colliding between tests.
 */
using System;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// Tapped through the booted App against the game server stand-in: the menu's settings,
    /// create account, sign in, change and forgotten password, and a setting kept over a restart.
    /// </summary>
    [Collection("GameServer")]
    public class AccountTests
    {
        private readonly GameServerFixture fixture;

        public AccountTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string NewEmail()
        {
            return "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        }

        // A new phone past its first-launch screens, on the menu's settings.
        internal static AppDriver OpenSettings(GameServerFixture fixture)
        {
            var app = new AppDriver(fixture);
            PastFirstLaunch(app);
            app.Tap("BurgerButton");
            app.Tap("SettingsButton");
            // The Application line marks the settings screen, so the test fails here if the menu
            // did not open, rather than at a later tap.
            Assert.True(Shows(app, "Application"));
            return app;
        }

        // Taps through the first-launch screens (onboarding, date of birth, gender, theme) to the home.
        internal static void PastFirstLaunch(AppDriver app)
        {
            string[] buttons = { "BurgerButton", "ButtonImage", "ConfirmButton", "SkipButton" };
            // Stops after ten taps, or when none of the listed buttons shows within RunUntil's 10
            // s, or once BurgerButton is visible. Because the loop exits before tapping while
            // BurgerButton shows, Array.Find taps the first of ButtonImage, ConfirmButton and
            // SkipButton that is visible.
            for (int i = 0; i < 10 && app.RunUntil(() => Array.Exists(buttons, app.Visible)) && !app.Visible("BurgerButton"); i++)
                app.Tap(Array.Find(buttons, app.Visible));
        }

        internal static bool Shows(AppDriver app, string text)
        {
            // Screen() ends every line with a newline, so the text must end a line: "Welcome"
            // matches a line "Welcome" but not "Welcome back". Gives false after 5 s of frames
            // without such a line.
            return app.RunUntil(() => app.Screen().Contains(text + Environment.NewLine), 5f);
        }

        // Fills the screen's e-mail and password and submits; answers the popup that comes with `title`.
        private static void Submit(AppDriver app, string email, string password, string title)
        {
            app.Type("EmailInput", email);
            app.Type("PasswordInput", password);
            app.Tap("SubmitButton");
            Assert.True(Shows(app, title), app.Screen());
            // Tests submit again into the same form after this tap, so dismissing the popup must
            // leave the form shown.
            app.Tap("SingleButton");
        }

        private AppDriver CreateAccount(string email, string password)
        {
            AppDriver app = OpenSettings(fixture);
            app.Tap("CreateAccountButton");
            Submit(app, email, password, "Welcome");
            return app;
        }

        [Fact]
        public void CreateAccountRefusesABadEmailAndAShortPasswordThenCreatesIt()
        {
            using AppDriver app = OpenSettings(fixture);
            app.Tap("CreateAccountButton");
            // The same form takes three submits (a bad address, then a three-letter password, then
            // a valid pair), and each is answered by its own popup title.
            Submit(app, "not-an-address", "secret1", "Invalid e-mail");
            Submit(app, NewEmail(), "abc", "Invalid password");
            Submit(app, NewEmail(), "secret1", "Welcome");
            Assert.True(Shows(app, "Change password"), app.Screen());
        }

        [Fact]
        public void SignInFromAnotherPhoneRefusesAWrongPassword()
        {
            string email = NewEmail();
            // Dispose resets the app's statics, and the next AppDriver boots in a new data folder,
            // so the sign-in below comes from a phone with no saved session.
            CreateAccount(email, "secret1").Dispose();
            using AppDriver app = OpenSettings(fixture);
            app.Tap("SignInButton");
            Submit(app, email, "wrong99", "Not signed in");
            Submit(app, email, "secret1", "Signed in");
            Assert.True(Shows(app, "Change password"), app.Screen());
        }

        [Fact]
        public void ChangePasswordRefusesAWrongCurrentPassword()
        {
            string email = NewEmail();
            using (AppDriver first = CreateAccount(email, "secret1"))
            {
                first.Tap("ChangePasswordButton");
                Assert.True(Shows(first, "Show"), first.Screen());   // the passwords are hidden
                first.Type("CurrentPasswordInput", "wrong99");
                first.Type("NewPasswordInput", "newpass1");
                first.Tap("SubmitButton");
                Assert.True(Shows(first, "Wrong password"), first.Screen());
                first.Tap("SingleButton");
                // NewPasswordInput still holds newpass1 from the refused try, so only the current
                // password is retyped.
                first.Type("CurrentPasswordInput", "secret1");
                first.Tap("SubmitButton");
                Assert.True(Shows(first, "Password changed"), first.Screen());
                first.Tap("SingleButton");
            }
            using AppDriver app = OpenSettings(fixture);
            app.Tap("SignInButton");
            Submit(app, email, "newpass1", "Signed in");
        }

        [Fact]
        public void ForgottenPasswordAnswersAKnownAndAnUnknownAddress()
        {
            string email = NewEmail();
            using AppDriver app = CreateAccount(email, "secret1");
            app.Tap("ChangePasswordButton");
            app.Tap("ForgotPasswordButton");
            // A fresh address has no account, so this request is refused, while the account's own
            // address below is accepted.
            app.Type("EmailInput", NewEmail());
            app.Tap("SubmitButton");
            Assert.True(Shows(app, "Invalid e-mail"), app.Screen());
            app.Tap("SingleButton");
            app.Type("EmailInput", email);
            app.Tap("SubmitButton");
            Assert.True(Shows(app, "E-mail sent"), app.Screen());
        }

        [Fact]
        public void DateOfBirthAndGenderFromSettingsReturnToSettingsOnConfirm()
        {
            using AppDriver app = OpenSettings(fixture);
            app.Tap("DateOfBirthButton");
            app.Tap("ConfirmButton");
            // Top reads the nav-bar stack, so this checks that settings is the top page again, not
            // only that GenderButton exists somewhere.
            Assert.True(app.Top is Elvator.UI.Settings.SettingsViewController && app.Visible("GenderButton"), app.Screen());
            app.Tap("GenderButton");
            app.Tap("MaleButton");
            Assert.True(app.Top is Elvator.UI.Settings.SettingsViewController && app.Visible("GenderButton"), app.Screen());
        }

        [Fact]
        public void AnUnlockVibratesOnlyWhileVibrateIsOn()
        {
            using AppDriver app = new AppDriver(fixture);
            PastFirstLaunch(app);
            int vibrations = UnityEngine.EngineHost.VibrateCount;
            // Cue gives false when the app is not listening, so the coupon text is only awaited
            // after the cue was heard. With vibrate on, one unlock adds exactly one vibration.
            Assert.True(app.Cue("4711") && Shows(app, "Show this coupon at the counter."), app.Screen());
            Assert.Equal(vibrations + 1, UnityEngine.EngineHost.VibrateCount);
            app.Tap("DoubleButtonRight");
            app.Tap("BurgerButton");
            app.Tap("SettingsButton");
            app.Tap("VibrateButton");
            app.Back();
            Assert.True(app.Cue("4711") && Shows(app, "Show this coupon at the counter."), app.Screen());
            Assert.Equal(vibrations + 1, UnityEngine.EngineHost.VibrateCount);
        }

        [Fact]
        public void SoundTurnedOffStaysOffAfterARestart()
        {
            using AppDriver app = OpenSettings(fixture);
            app.Tap("SoundButton");
            Assert.Contains("Sound" + Environment.NewLine + "Off", app.Screen());
            // Restart boots over the same data folder, so the Off state must come from what the
            // first boot saved. PastFirstLaunch ends at once if the home shows without
            // first-launch screens.
            app.Restart();
            PastFirstLaunch(app);
            app.Tap("BurgerButton");
            app.Tap("SettingsButton");
            Assert.Contains("Sound" + Environment.NewLine + "Off", app.Screen());
        }
    }
}
