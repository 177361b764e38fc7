using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaldaTor.Control;
using JaldaTor.Helpers;
using MisaTro.Services;
using MisaTro.Tools;
using MisaTro.Unity;
using MisaTro.Utilities;
using UnityEngine;
using Xunit;

namespace Elvator.Tests
{
    public class FrameworkTests : IDisposable
    {
        /// <summary>
        /// A notification type carrying an int, so the tests can tell posts apart and see which
        /// ones reached a handler.
        /// </summary>
        class Ping : Notification { public int value; }

        /// <summary>
        /// Test view controller. Its outlets are expected to be bound by name from the prefab
        /// through UIOutlet, and its UIAction "Tap" is expected to run when TapButton is clicked.
        /// </summary>
        public class SampleViewController : UIViewController, IOverlay
        {
            [UIOutlet("Title")]
            public UILabel Title { get; set; }

            [UIOutlet("TapButton")]
            public UIButton TapButton { get; set; }

            /// <summary>
            /// The number of times Tap ran. The text of Title follows it.
            /// </summary>
            public int Taps;

            [UIAction("Tap")]
            public void Tap()
            {
                Taps++;
                Title.text = "Tapped " + Taps;
            }
        }

        /// <summary>
        /// Read when the instance is built, before any test changes it, so Dispose can put it back.
        /// </summary>
        readonly string savedResourcesPath = EngineHost.ResourcesPath;

        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.ResourcesPath = savedResourcesPath;
        }

        /// <summary>
        /// Puts the marshaller, delayed-action and web adapters on one GameObject and calls Init on
        /// each. Tests that use ThreadMarshaller, DelayedAction or Web call this first.
        /// </summary>
        static GameObject StartAdapters()
        {
            var go = new GameObject("Adapters");
            go.AddComponent<ThreadMarshallAdapterUnity>().Init();
            go.AddComponent<DelayedActionAdapterUnity>().Init();
            go.AddComponent<WebAdapter>().Init();
            return go;
        }

        [Fact]
        public void ViewControllerBindsOutletsFromPrefabAndRunsActionOnTap()
        {
            // Points resources at the test output folder, so "TestViews/SampleView" resolves to
            // the test prefab.
            EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "TestResources");
            var root = new GameObject("Root");
            var holder = root.AddComponent<RootViewHolder>();
            // The UIRoot is set before Init. The assert below expects shown views to be parented
            // to this root's transform.
            holder.UIRoot = root.AddComponent<UIRoot>();
            holder.Init();

            var controller = new GameObject("Sample").AddComponent<SampleViewController>();
            controller.ViewInstafab = new ViewInstafab { Path = "TestViews/SampleView" };
            // Shows the view from the prefab path. The asserts then expect it to be loaded, added,
            // and to have Title bound with the prefab's text "Hello".
            controller.ShowView();

            Assert.True(controller.IsViewLoaded && controller.IsViewAdded);
            Assert.Equal("Hello", controller.Title.text);
            Assert.Same(root.transform, controller.ViewInstafab.View.transform.parent);

            // Simulates a click by sending OnClick to the button's GameObject, which is expected
            // to reach the Tap action.
            UICamera.Notify(controller.TapButton.gameObject, "OnClick", null);

            Assert.Equal(1, controller.Taps);
            Assert.Equal("Tapped 1", controller.Title.text);
        }

        [Fact]
        public void NotificationCenterDeliversToObserversOfThePostedType()
        {
            var got = new List<int>();
            NotificationCenter.NotificationHandler handler = n => got.Add(((Ping)n).value);
            NotificationCenter.AddObserver(handler, typeof(Ping));
            try
            {
                NotificationCenter.PostNotification(new Ping { value = 7 });
                // A post of an unrelated type must not reach the Ping handler.
                NotificationCenter.PostNotification(new JalnomexNotification.NetworkAvailabilityChanged());
            }
            finally
            {
                NotificationCenter.RemoveObserver(handler, typeof(Ping));
            }
            // Sent after the handler was removed, so got is expected to hold only 7.
            NotificationCenter.PostNotification(new Ping { value = 8 });

            Assert.Equal(new[] { 7 }, got);
        }

        [Fact]
        public void NotificationCenterHandlerRemovingItselfDoesNotSkipTheNext()
        {
            int second = 0;
            NotificationCenter.NotificationHandler first = null;
            // The variable is declared as null first so the lambda can refer to itself when it
            // removes itself during delivery.
            first = n => NotificationCenter.RemoveObserver(first, typeof(Ping));
            NotificationCenter.NotificationHandler next = n => second++;
            NotificationCenter.AddObserver(first, typeof(Ping));
            NotificationCenter.AddObserver(next, typeof(Ping));
            try
            {
                // The test expects the next handler to run exactly once, even though the first one
                // removed itself during this same post.
                NotificationCenter.PostNotification(new Ping());
            }
            finally
            {
                NotificationCenter.RemoveObserver(next, typeof(Ping));
            }

            Assert.Equal(1, second);
        }

        [Fact]
        public void ThreadMarshallerRunsWorkerCallsOnTheFrameThread()
        {
            StartAdapters();
            // The test thread pumps the frames, so it is the thread the marshalled call must land
            // on.
            int frameThread = Environment.CurrentManagedThreadId;

            int ranOn = 0;
            // The worker blocks until the function has run. RunUntil pumps frames on this thread
            // so the queued call gets executed, and the returned id is expected to be the frame
            // thread's.
            var call = Task.Run(() => ranOn = (int)ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillReturn(
                new MarshallableFunc("threadId", () => Environment.CurrentManagedThreadId)));

            Assert.True(EngineHost.RunUntil(() => call.IsCompleted, 5f));
            Assert.Equal(frameThread, ranOn);
        }

        [Fact]
        public void DelayedActionRunsAfterFramesAndSeconds()
        {
            StartAdapters();
            bool afterFrames = false, afterSeconds = false;

            DelayedAction.PerformAfterFrames(3, () => afterFrames = true);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            DelayedAction.PerformAfterSeconds(0.3f, () => afterSeconds = true);
            // After one frame, neither 3 frames nor 0.3 s have passed, so both flags must still be
            // false.
            EngineHost.Frame();

            Assert.False(afterFrames);
            Assert.False(afterSeconds);
            Assert.True(EngineHost.RunUntil(() => afterFrames && afterSeconds, 5f));
            // The check uses 0.25 s rather than 0.3 s to leave slack for timer resolution.
            Assert.True(clock.Elapsed.TotalSeconds >= 0.25);
        }

        [Fact]
        public void WebAdapterFetchesFromLocalServer()
        {
            // WebAdapter needs AppController.Instance.debugInfo, so it must exist before requests
            // start.
            EnsureAppControllerDebugInfo();
            StartAdapters();
            using var server = new LocalServer("hello framework");

            string gotUrl = null;
            byte[] gotAsync = null;
            // The async form calls back with the URL and the body. The blocking form runs on a
            // worker so this thread can keep pumping frames.
            Web.PerformRequestAsync(server.Url, 0, (url, data) => { gotUrl = url; gotAsync = data; });
            byte[] gotBlocking = null;
            var blocking = Task.Run(() => gotBlocking = Web.PerformRequest(server.Url, 0));

            Assert.True(EngineHost.RunUntil(() => gotAsync != null && blocking.IsCompleted, 10f));
            Assert.Equal(server.Url, gotUrl);
            Assert.Equal("hello framework", Encoding.UTF8.GetString(gotAsync));
            Assert.Equal("hello framework", Encoding.UTF8.GetString(gotBlocking));
            // The same blocking call made from this thread, the frame thread, is expected to throw
            // InvalidOperationException rather than return.
            Assert.Throws<InvalidOperationException>(() => Web.PerformRequest(server.Url, 0));
        }

        [Fact]
        public void LRUCacheEvictsTheLeastRecentlyUsed()
        {
            var store = new Dictionary<string, int>();
            var removed = new List<string>();
            // The arguments are a map from key to cache id, plus store, load and remove callbacks
            // and a capacity of 2. The remove callback receives the mapped id, so "item-b" lands
            // in removed.
            var cache = new LRUCache<string, string, int>(k => "item-" + k, (k, v) => store[k] = v, k => store[k],
                k => { removed.Add(k); store.Remove(k); }, 2);

            cache.Put("a", 1);
            cache.Put("b", 2);
            Assert.Equal(1, cache.Get("a"));
            // Trace: a and b fill the cache, then Get("a") makes a the most recent. Putting c
            // therefore evicts b, not a.
            cache.Put("c", 3);

            Assert.Equal(new[] { "item-b" }, removed);
            Assert.False(cache.Contains("b"));
            Assert.Equal(1, cache.Get("a"));
            Assert.Equal(3, cache.Get("c"));
            Assert.Equal(2, cache.CacheSize);
        }

        [Fact]
        public void RRRCacheUnloadsOnTheLastRelease()
        {
            int loads = 0;
            var unloaded = new List<string>();
            // The loader counts loads, and the unloader records each value it is handed.
            var cache = new RRRCache<int, string>(k => { loads++; return "v" + k; }, v => unloaded.Add(v));

            Assert.Equal("v1", cache.Retain(1));
            // A second Retain reuses the loaded value, so loads stays 1 and the retain count
            // becomes 2.
            Assert.Equal("v1", cache.Retain(1));
            Assert.Equal(1, loads);
            // The first Release drops the count to 1 and unloads nothing. The second Release
            // unloads "v1" and empties the cache.
            Assert.True(cache.Release(1));
            Assert.Empty(unloaded);
            Assert.Equal(1, cache.GetRetainCountForItem(1));
            Assert.True(cache.Release(1));

            Assert.Equal(new[] { "v1" }, unloaded);
            Assert.True(cache.IsEmpty);
            // Releasing a key the cache no longer holds is expected to return false.
            Assert.False(cache.Release(1));
        }

        [Fact]
        public void DictionaryUtilsReadsKeyValueFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "elv-h4-" + Guid.NewGuid() + ".txt");
            // The file has comment lines starting with ; and #, a value that itself contains =, a
            // quoted value, a line with no =, and an empty value. The test expects 3 entries:
            // spaces around = trimmed, the value split at the first =, quotes stripped, and the
            // line with no = skipped.
            File.WriteAllText(file, "; comment\r\n# another\r\nServer.Url = http://127.0.0.1:8080/a=b\r\nName=\"Quoted Value\"\r\nnot a pair\r\nEmpty=\r\n");
            try
            {
                // ReadDictionaryFile takes the text, not a path, so the file is read back first.
                var dict = DictionaryUtils.ReadDictionaryFile(File.ReadAllText(file));

                Assert.Equal(3, dict.Count);
                Assert.Equal("http://127.0.0.1:8080/a=b", dict["Server.Url"]);
                Assert.Equal("Quoted Value", dict["Name"]);
                Assert.Equal("", dict["Empty"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// These cases are expected to be rejected: no @, a single-label domain, a space,
        /// consecutive dots, and a one-letter top-level domain. An apostrophe, a plus tag and a
        /// multi-level domain are expected to pass.
        /// </summary>
        [Theory]
        [InlineData("jane.doe@example.com", true)]
        [InlineData("o'brien+tag@mail.example.co.uk", true)]
        [InlineData("jane.doe.example.com", false)]
        [InlineData("jane@localhost", false)]
        [InlineData("jane doe@example.com", false)]
        [InlineData("jane..doe@example.com", false)]
        [InlineData("jane@example.c", false)]
        public void EmailValidationUtilJudgesAddresses(string email, bool valid)
        {
            Assert.Equal(valid, EmailValidationUtil.IsValidEmail(email));
        }

        [Fact]
        public void MiniJsonReadsAndWritesJson()
        {
            var obj = (Dictionary<string, object>)MiniJson.Deserialize("{\"id\": 42, \"ratio\": 0.5, \"ok\": true, \"none\": null, \"tags\": [\"a\", \"\\u00e9\\n\"]}");

            Assert.Equal(42L, obj["id"]);
            Assert.Equal(0.5, obj["ratio"]);
            Assert.Equal(true, obj["ok"]);
            Assert.Null(obj["none"]);
            Assert.Equal(new List<object> { "a", "\u00e9\n" }, obj["tags"]);
            // Malformed JSON is expected to give null rather than throw.
            Assert.Null(MiniJson.Deserialize("{\"id\": }"));
            // The serializer is expected to escape the inner quotes and write no spaces.
            Assert.Equal("{\"k\":\"say \\\"hi\\\"\"}", MiniJson.Serialize(new Dictionary<string, string> { { "k", "say \"hi\"" } }));
        }

        [Fact]
        public void HttpUtilsSplitsQueryParameters()
        {
            var map = HttpUtils.GetQueryParamMap("event=cpopup&eventId=7&buttonIndex=1");

            Assert.Equal("7", map["eventId"]);
            Assert.Equal("1", map["buttonIndex"]);
            // The value is expected to be percent-decoded, with %3A%2F%2F becoming :// and %20
            // becoming a space.
            Assert.Equal("http://x.example/a b", HttpUtils.GetRequestParamForKey("http://s.example/r?u=http%3A%2F%2Fx.example%2Fa%20b&v=1", "u"));
            // With no query string, the key is expected to be absent and the result null.
            Assert.Null(HttpUtils.GetRequestParamForKey("http://s.example/r", "u"));
        }

        /// WebAdapter books every request in AppController.Instance.debugInfo; without the whole app, give it one.
        static void EnsureAppControllerDebugInfo()
        {
            // Finds AppController by name in WebAdapter's assembly; the true argument makes the
            // lookup throw if it is missing. Instance and debugInfo may each be a property or a
            // field, so each is tried both ways.
            var type = typeof(WebAdapter).Assembly.GetType("Elvator.Core.AppController", true);
            const BindingFlags S = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            const BindingFlags I = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var prop = type.GetProperty("Instance", S);
            object app = prop != null ? prop.GetValue(null) : type.GetField("Instance", S).GetValue(null);
            if (app == null)
            {
                // GetUninitializedObject runs no constructor, so none of the app's startup code
                // runs. The object is then stored through a writable Instance property, or else an
                // Instance field, or else the first static field of the same type.
                app = RuntimeHelpers.GetUninitializedObject(type);
                if (prop != null && prop.CanWrite) prop.SetValue(null, app);
                else (type.GetField("Instance", S) ?? type.GetFields(S).First(f => f.FieldType == type)).SetValue(null, app);
            }
            var infoField = type.GetField("debugInfo", I);
            var infoProp = type.GetProperty("debugInfo", I);
            object info = infoField != null ? infoField.GetValue(app) : infoProp.GetValue(app);
            if (info == null)
            {
                var infoType = infoField != null ? infoField.FieldType : infoProp.PropertyType;
                // Passing true lets Activator use a non-public parameterless constructor.
                info = Activator.CreateInstance(infoType, true);
                if (infoField != null) infoField.SetValue(app, info); else infoProp.SetValue(app, info);
            }
        }

        sealed class LocalServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public LocalServer(string body)
            {
                // Binding to port 0 makes the system pick a free port. Its number is read, then
                // the probe is released so HttpListener can take the port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string prefix = "http://127.0.0.1:" + port + "/";
                Url = prefix + "hello";
                listener.Prefixes.Add(prefix);
                listener.Start();
                var bytes = Encoding.UTF8.GetBytes(body);
                // A background thread answers every request with the same body and Content-Length.
                // Once the listener is closed, GetContext throws, the catch ends the loop, and the
                // thread does not keep the process alive.
                new Thread(() =>
                {
                    try
                    {
                        while (listener.IsListening)
                        {
                            var ctx = listener.GetContext();
                            ctx.Response.ContentLength64 = bytes.Length;
                            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            ctx.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Closing the listener stops the accept loop of the answering thread.
            /// </summary>
            public void Dispose() => listener.Close();
        }
    }
}
