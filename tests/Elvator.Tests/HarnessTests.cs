using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Elvator.Business.Tests.Integration;
using GameServer;
using MisaTro.Tests.Integration;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Elvator.Tests
{
    /// <summary>
    /// The in-app integration tests run as Unity Test Tools runs them: each test object is enabled
    /// in turn on the frame loop (this thread), its BaseTest reports IntegrationTest.Pass/Fail for
    /// its GameObject, and it is disabled before the next. Requests go to the game server stand-in.
    /// </summary>
    public class HarnessTests : IDisposable
    {
        readonly GameEngineServer server = new GameEngineServer();
        readonly string webUrl = WebAdapterTest.testUrl, campaignsUrl = GetCampaignsJsonTest.testUrl;
        readonly string host;

        public HarnessTests()
        {
            server.Start(FreePort(), Path.Combine(AppContext.BaseDirectory, "campaigns.json"));
            host = "http://127.0.0.1:" + server.Port;

            EngineHost.Reset();
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "elvator-harness-" + Guid.NewGuid().ToString("N"));
            // The scene's App object, idle: WebAdapter books its requests in AppController.Instance.debugInfo.
            var app = new GameObject("App");
            app.SetActive(false);
            app.AddComponent<Elvator.Core.AppController>().enabled = false;
            app.SetActive(true);
        }

        public void Dispose()
        {
            WebAdapterTest.testUrl = webUrl;
            GetCampaignsJsonTest.testUrl = campaignsUrl;
            EngineHost.Reset();
            server.Stop();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static UnityTest.TestResult RunTest<T>() where T : BaseTest
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.AddComponent<T>();
            go.SetActive(true);
            UnityTest.TestResult result = null;
            EngineHost.RunUntil(() => { lock (IntegrationTest.Results) return IntegrationTest.Results.TryGetValue(go, out result); }, 30f);
            go.SetActive(false);
            EngineHost.Frame();
            Assert.Null(GameObject.Find("Adapters(Clone)"));
            return result;
        }

        [Fact]
        public void WebAndCampaignsJsonTestsPassAgainstTheGameServer()
        {
            WebAdapterTest.testUrl = host + "/game-engine/region/getRegion";
            // the application id of a device the server knows, in place of the placeholder
            string appId = (string)JsonNode.Parse(new HttpClient().GetStringAsync(host + "/game-engine/player/getApplicationId?udid=harness").Result)["ApplicationId"];
            GetCampaignsJsonTest.testUrl = campaignsUrl.Replace("http://devtest.example", host).Replace("YOUR_APPLICATION_ID", appId);

            Assert.True(RunTest<WebAdapterTest>().IsSuccess);
            Assert.True(RunTest<GetCampaignsJsonTest>().IsSuccess);
        }

        [Fact]
        public void WebTestFailsOnAnEmptyAnswer()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            listener.BeginGetContext(r => listener.EndGetContext(r).Response.Close(), null);
            WebAdapterTest.testUrl = prefix;

            UnityTest.TestResult result = RunTest<WebAdapterTest>();
            Assert.NotNull(result);
            Assert.False(result.IsSuccess);
        }

        [Fact]
        public void CampaignsJsonTestFailsWhenNoCampaignComesBack()
        {
            // an application id the server does not know: the reply is an error, with no campaign
            GetCampaignsJsonTest.testUrl = campaignsUrl.Replace("http://devtest.example", host);

            UnityTest.TestResult result = RunTest<GetCampaignsJsonTest>();
            Assert.NotNull(result);
            Assert.False(result.IsSuccess);
        }
    }
}
