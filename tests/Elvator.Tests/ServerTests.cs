/*
 * Runs a game server in-process on a free loopback port and checks the app's DataController
 * against it, both by direct calls and through the app running on a frame-loop thread. xunit
 * builds one GameServerFixture for the whole "GameServer" collection. Its Attach builds the
 * controllers on a background thread, which then calls EngineHost.Frame about every 5 ms; Detach
 * stops that loop so another driver can own the engine. ServerTests reaches the controllers only
 * through Data, which attaches again after any detach. Most tests make a new device or e-mail from
 * a GUID, so tests sharing the one server never meet each other's players.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Elvator.Business.Domain.Response;
using Elvator.Business.Native;
using GameServer;
using MisaTro.Unity;
using MisaTro.Utilities;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    /// <summary>
    /// The game server stand-in on a free port, and the app's controllers pointed at it through the
    /// customisation config file of a fresh persistent-data folder. A frame-loop thread plays the
    /// engine's main thread; test methods call DataController like the app's worker threads do.
    /// An AppDriver takes the engine over (Detach); Data or Attach sets the controllers up again.
    /// </summary>
    public sealed class GameServerFixture : IDisposable
    {
        /// <summary>
        /// Attach and Detach lock on this, so two threads cannot start two frame loops, and a
        /// Detach cannot clear the thread while an Attach is starting it.
        /// </summary>
        private readonly object gate = new object();
        /// <summary>
        /// A non-null value means attached; Attach returns early on it and Detach clears it.
        /// </summary>
        private Thread frameThread;
        /// <summary>
        /// Volatile so that the loop on the frame thread sees a stop set by Detach on a test
        /// thread, instead of a cached false.
        /// </summary>
        private volatile bool stop;
        /// <summary>
        /// Written on the frame thread by SetUp before it signals ready; callers read it only after
        /// Attach has waited for that signal.
        /// </summary>
        private DataController data;

        public GameEngineServer Server { get; } = new GameEngineServer();
        public int Port { get; }
        /// <summary>
        /// Calls Attach on every read, so a test that runs after an AppDriver has detached still
        /// gets freshly set-up controllers. On an attached fixture this costs only a locked null
        /// check.
        /// </summary>
        public DataController Data { get { Attach(); return data; } }

        /// <summary>
        /// The shared fixture serves the campaigns.json copied next to the test binaries.
        /// </summary>
        public GameServerFixture() : this(Path.Combine(AppContext.BaseDirectory, "campaigns.json"))
        {
        }

        /// <summary>A server of its own on another data file (internal: xunit builds the shared one).</summary>
        internal GameServerFixture(string dataFile)
        {
            // The port is picked before Start, so Port is already known to PointAt and to the
            // tests once construction ends.
            Port = FreePort();
            Server.Start(Port, dataFile);
        }

        /// <summary>
        /// Binding port 0 lets the OS choose an unused loopback port. The listener is stopped again
        /// so the server can bind that same number.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Points the app of that folder at the server on port, as the player's --server does.</summary>
        public static void PointAt(string dataPath, int port)
        {
            Program.SetServer(dataPath, "127.0.0.1:" + port);
        }

        public void Attach()
        {
            lock (gate)
            {
                // Already attached: no second frame thread is started.
                if (frameThread != null)
                    return;
                // An exception thrown on the frame thread would not reach the test, so it is kept
                // here and thrown again on the calling thread.
                Exception error = null;
                var ready = new ManualResetEventSlim();
                // Cleared because an earlier Detach left it true, which would otherwise end the
                // new loop on its first check.
                stop = false;
                frameThread = new Thread(() =>
                {
                    // SetUp runs on the frame thread so the engine objects are created on the same
                    // thread that later runs their frames.
                    try { data = SetUp(Port); }
                    catch (Exception e) { error = e; }
                    // Signalled after the try/catch, so Wait returns whether set-up succeeded or
                    // failed.
                    ready.Set();
                    while (!stop)
                    {
                        EngineHost.Frame();
                        Thread.Sleep(5);
                    }
                }) { IsBackground = true, Name = "frames" };
                frameThread.Start();
                // Waiting inside the lock means no other Attach or Detach can run until set-up has
                // finished.
                ready.Wait();
                if (error != null)
                    throw new InvalidOperationException("set-up failed", error);
            }
        }

        public void Detach()
        {
            lock (gate)
            {
                // The loop is stopped first, then joined for up to 2000 ms. frameThread is cleared
                // whether or not the join finished, so the next Attach starts a new loop.
                stop = true;
                frameThread?.Join(2000);
                frameThread = null;
            }
        }

        private static DataController SetUp(int port)
        {
            AppDriver.ResetApp();
            // Each set-up gets a new temp folder named by a GUID in "N" form (32 hex digits, no
            // hyphens), so every attach starts like a fresh install.
            string dataPath = Path.Combine(Path.GetTempPath(), "elvator-server-tests-" + Guid.NewGuid().ToString("N"));
            // Set before PointAt and before CoreController asks the factory for the persistent
            // path, which both use this folder.
            EngineHost.PersistentDataPath = dataPath;
            PointAt(dataPath, port);

            // The adapters are created and initialised before the controllers are built below.
            var adapters = new GameObject("Adapters");
            adapters.AddComponent<DebugAdapter>().Init();
            adapters.AddComponent<ThreadMarshallAdapterUnity>().Init();
            adapters.AddComponent<DelayedActionAdapterUnity>().Init();
            adapters.AddComponent<WebAdapter>().Init();
            // the scene's App object, idle (its Start would boot the whole app): the requests book their threads in its debugInfo
            var app = new GameObject("App");
            // Unity runs Start only for enabled components. The controller is therefore disabled
            // before the object is made active again, which keeps the whole app from booting.
            app.SetActive(false);
            app.AddComponent<Elvator.Core.AppController>().enabled = false;
            app.SetActive(true);

            var frontendFactory = new FrontendFactory();
            // The core gets the persistent path from the factory, which is the folder set on
            // EngineHost above.
            var core = new CoreController(frontendFactory, frontendFactory.GetPersistentDataPath());
            // Registering the core must come before the lookup on the next line, which reads from
            // the same repository.
            ControllerRepository.RegisterCoreController(core);
            return ControllerRepository.GetDataControllerInstance();
        }

        public void Dispose()
        {
            // The frame loop is stopped before the server, so no frame runs against a server that
            // has gone away.
            Detach();
            Server.Stop();
        }
    }

    /// <summary>
    /// xunit builds one GameServerFixture for every class marked [Collection("GameServer")], and
    /// does not run those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("GameServer")]
    public class GameServerCollection : ICollectionFixture<GameServerFixture> { }

    [Collection("GameServer")]
    public class ServerTests
    {
        private const string ClientType = "ANDROID";
        private readonly GameServerFixture fixture;
        private DataController Data { get { return fixture.Data; } }

        public ServerTests(GameServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private string NewDevice()
        {
            // Each call uses a new device id, so it yields the application id of a player the
            // server has not seen before.
            return Data.GetApplicationIdsFromServer(1, "device-" + Guid.NewGuid().ToString("N"), "site", ClientType).ApplicationId;
        }

        private static string NewEmail()
        {
            // The name is "player-" followed by the first eight hex digits of a GUID, so it is
            // unique per call.
            return "player-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        }

        [Fact]
        public void NewDeviceGetsApplicationIdAndClientSyncSetsOffset()
        {
            ApplicationIds ids = Data.GetApplicationIdsFromServer(1, "device-a", "site", ClientType);
            Assert.False(string.IsNullOrEmpty(ids.ApplicationId));
            Assert.False(string.IsNullOrEmpty(ids.ShortApplicationId));
            // Asking again with the same device id returns the same application id rather than a
            // new one.
            Assert.Equal(ids.ApplicationId, Data.GetApplicationIdsFromServer(1, "device-a", "site", ClientType).ApplicationId);
            Assert.NotEqual(ids.ApplicationId, NewDevice());

            // The client clock is sent one minute behind (now minus 60000 ms). The offset is
            // expected between 59000 and 70000, which leaves room for the time the request takes.
            Player player = Data.GetClientSync(ids.ApplicationId, ClientType, "1.4", DateTimeUtils.EpochCurrentMillis() - 60000);
            Assert.False(player.Activated);
            // Before any personal details are sent, the age reads -1.
            Assert.Equal(-1, player.Age);
            Assert.InRange(player.ServerOffset, 59000, 70000);
            Assert.Equal(ClientUpdateState.NONE, player.GameClientUpdated);

            // An unknown application id yields null rather than an exception.
            Assert.Null(Data.GetClientSync("unknown-application", ClientType, "1.0", DateTimeUtils.EpochCurrentMillis()));
        }

        [Fact]
        public void UpdatePersonalDetailsActivatesPlayer()
        {
            string appId = NewDevice();
            // Born exactly 30 years before today, so the age is 30 whatever today's date is.
            DateTime dob = DateTime.Today.AddYears(-30);
            Assert.True(Data.UpdatePersonalDetails(appId, DateTimeUtils.ShortDateFormat(dob), "Female"));

            Player player = Data.GetClientSync(appId, ClientType, "1.0", DateTimeUtils.EpochCurrentMillis());
            Assert.True(player.Activated);
            Assert.Equal(30, player.Age);
            Assert.Equal(0, Data.GetClientStatus(appId, 1, ClientType, "1.0", DateTime.Now.ToString("yyyy-MM-ddTH:mm:ss.fff"), 0).Balance);

            Assert.False(Data.UpdatePersonalDetails("unknown-application", "2000-01-01", null));
        }

        [Fact]
        public void RegisterThenSignIn()
        {
            string appId = NewDevice(), email = NewEmail();
            // The first call registers the e-mail. The second, from another device with true as
            // the last argument, succeeds with the same password.
            Assert.Equal(ServerResponse.SUCCESS, Data.Register(appId, email, "secret1", RegistrationType.EMAIL, true, false));
            Assert.Equal(ServerResponse.SUCCESS, Data.Register(NewDevice(), email, "secret1", RegistrationType.EMAIL, null, true));

            // Calls with true as the last argument are answered like sign-ins: a wrong password
            // and an unknown e-mail each get their own code.
            Assert.Equal(ServerResponse.INVALID_LOGIN_DETAILS, Data.Register(appId, email, "wrong", RegistrationType.EMAIL, null, true));
            Assert.Equal(ServerResponse.PLAYER_NOT_FOUND, Data.Register(appId, NewEmail(), "secret1", RegistrationType.EMAIL, null, true));
            // A malformed address is refused even when the last argument is false.
            Assert.Equal(ServerResponse.INVALID_EMAIL_ADDRESS, Data.Register(appId, "not-an-address", "secret1", RegistrationType.EMAIL, null, false));
        }

        [Fact]
        public void ChangePassword()
        {
            string appId = NewDevice(), email = NewEmail();
            Data.Register(appId, email, "old", RegistrationType.EMAIL, false, false);

            // ChangePassword reports through DataController.LoginActionResult, not ServerResponse.
            // A wrong old password leaves the password as it was.
            Assert.Equal(DataController.LoginActionResult.INVALID_LOGIN_DETAILS, Data.ChangePassword(appId, email, "wrong", "new"));
            Assert.Equal(DataController.LoginActionResult.SUCCESS, Data.ChangePassword(appId, email, "old", "new"));
            // After the change, only the new password is accepted.
            Assert.Equal(ServerResponse.SUCCESS, Data.Register(appId, email, "new", RegistrationType.EMAIL, null, true));
            Assert.Equal(ServerResponse.INVALID_LOGIN_DETAILS, Data.Register(appId, email, "old", RegistrationType.EMAIL, null, true));
        }

        [Fact]
        public void RetrievePassword()
        {
            string appId = NewDevice(), email = NewEmail();
            Data.Register(appId, email, "pw", RegistrationType.EMAIL, false, false);

            Assert.Equal(DataController.LoginActionResult.SUCCESS, Data.RetrievePassword(appId, email));
            // An e-mail that no player holds gets INVALID_LOGIN_DETAILS rather than success.
            Assert.Equal(DataController.LoginActionResult.INVALID_LOGIN_DETAILS, Data.RetrievePassword(appId, NewEmail()));
        }

        [Fact]
        public void DownloadGameAndCheckAnswers()
        {
            string appId = NewDevice();
            // The three questions and their answers come from the server's data file for game
            // 9001.
            GameInstance game = Data.DownloadGameInstance(appId, 1, 77, new GameInstanceId(9001, GameType.ONDEMAND), GameFormat.ElvatorOndemand);
            Assert.Equal(9001, game.GameInstanceId.GameId);
            Assert.Equal(3, game.Questions.Length);
            Question first = game.Questions[0];
            Assert.Equal(QuestionType.Multichoice, first.QuestionType);
            Assert.Equal("Platform 3", first.Answer2Text);
            Assert.True(first.CorrectAnswer.Answer2Correct);
            Assert.True(game.Questions[1].CorrectAnswer.Answer3Correct);

            // Answers question 0 with answer 2, which the downloaded game marks as correct.
            var right = new Answer { GameInstanceId = game.GameInstanceId, GameGroupId = 1, GameConfigId = 77, QuestionSequenceNumber = 0, Answer2Correct = true };
            Answer serverAnswer;
            Question updated;
            // The method returns whether the check went through. It writes the verdict into the
            // Answer passed in and gives back the server's answer and any updated question through
            // the out parameters.
            Assert.True(Data.TryCheckSuccess(appId, right, out serverAnswer, out updated, null, first.Safe, first.QuestionType.ToString()));
            Assert.True(right.Success);
            Assert.True(serverAnswer.Answer2Correct);

            var wrong = new Answer { GameInstanceId = game.GameInstanceId, GameGroupId = 1, GameConfigId = 77, QuestionSequenceNumber = 1, Answer1Correct = true };
            // The return value is still true because the check ran; the wrong answer shows only in
            // Success being false.
            Assert.True(Data.TryCheckSuccess(appId, wrong, out serverAnswer, out updated, null, true, QuestionType.Multichoice2.ToString()));
            Assert.False(wrong.Success);

            Assert.True(Data.TryPostBulkAnswers(appId, 1, 77, game.GameInstanceId, new[] { right, wrong }));
            // A game instance the server does not know makes the bulk post return false.
            Assert.False(Data.TryPostBulkAnswers(appId, 1, 77, new GameInstanceId(4242, GameType.ONDEMAND), new[] { right }));
        }

        [Fact]
        public void CampaignsUpdateListsLiveCampaigns()
        {
            // With only the application id given, the response lists the live campaigns.
            GetCampaignsUpdateResponse response = Data.GetCampaignsUpdate(NewDevice(), null, null, null);
            Assert.Equal("SUCCESS", response.Status.ReturnCode);
            Assert.Contains(response.CampaignsUpdate.CampaignInfo, i => i.Config.CampaignId == 102 && i.Config.State == "LIVE");
            Assert.Equal("AUDIOCUE", response.CampaignsUpdate.CampaignInfo[0].Campaign.triggers[0].details.triggerType);
            // Asking for campaign 999 is answered by a status code, not an exception.
            Assert.Equal("CAMPAIGN_NOT_FOUND", Data.GetCampaignsUpdate(NewDevice(), 999, "0", null).Status.ReturnCode);
        }

        [Fact]
        public void RedeemCouponTwice()
        {
            string appId = NewDevice();
            RedeemCouponResponse added = Data.AddBasketItem(appId, 101, 5001, 1001, null);
            Assert.Equal("SUCCESS", added.Status.ReturnCode);
            Assert.True(added.BasketItem.Details.Coupon);
            // The cache id combines the application id, campaign 5001 (the second argument of
            // AddBasketItem), the item's serial id and its content set id.
            var id = new BasketItemCacheId(appId, 5001, added.BasketItem.BasketId.SerialId, added.BasketItem.Details.ContentSetId);

            // Passed by ref to RedeemCoupon, which may replace it; it starts empty.
            string data = string.Empty;
            RedeemCouponResponse first = Data.RedeemCoupon(appId, 101, id, "POP", ref data, id.ContentSetId);
            Assert.Equal("SUCCESS", first.Status.ReturnCode);
            Assert.Equal("REDEEMED", first.BasketItem.Details.CouponStatus);
            Assert.False(string.IsNullOrEmpty(first.BasketItem.Details.CouponCode));
            // A second redemption of the same item is refused with COUPON_REDEEMED.
            Assert.Equal("COUPON_REDEEMED", Data.RedeemCoupon(appId, 101, id, "POP", ref data, id.ContentSetId).Status.ReturnCode);
        }

        [Fact]
        public void EnterCompetitionOnce()
        {
            string appId = NewDevice();
            RedeemCouponResponse added = Data.AddBasketItem(appId, 101, 5001, 1001, null);
            var id = new BasketItemCacheId(appId, 5001, added.BasketItem.BasketId.SerialId, null);

            Assert.Equal(ServerResponse.SUCCESS, Data.EnterCompetition(appId, 101, id, NewEmail()));
            // A basket item can be used for one competition entry only; the second gets
            // BASKET_ITEM_CONSUMED.
            Assert.Equal(ServerResponse.BASKET_ITEM_CONSUMED, Data.EnterCompetition(appId, 101, id, NewEmail()));
            // The basket still holds exactly one item after the entries.
            Assert.Single(Data.GetBasketSynch(appId, null).BasketItems);
        }
    }
}
