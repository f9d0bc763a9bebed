using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppMetricSdk.Client;
using HelperClient;
using metric_geezer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FrontEnd.Tests.Metrics
{
    /// <summary>
    /// Sends events through MetricGeezer's queue, HelperClient.Client and the generated DefaultApi to a
    /// metrics server on 127.0.0.1 that serves the credential route and the collect route.
    /// </summary>
    public partial class MetricGeezerTests : IDisposable
    {
        private readonly MetricsServer _server;
        /// <summary>
        /// GlobalConfiguration.Instance is static and shared across tests. It is saved here and put
        /// back in Dispose.
        /// </summary>
        private readonly IReadableConfiguration _savedConfig = GlobalConfiguration.Instance;

        public MetricGeezerTests()
        {
            _server = new MetricsServer();
            // The metrics address comes from the generated configuration.
            GlobalConfiguration.Instance = new Configuration { BasePath = _server.BaseUrl };
        }

        public void Dispose()
        {
            // The singleton is stopped before the configuration is restored and the server is
            // closed.
            MetricGeezer.Shutdown(false);
            GlobalConfiguration.Instance = _savedConfig;
            _server.Dispose();
        }

        [Fact]
        public void SentEventArrivesAsCollectRequestJson()
        {
            StartGeezer();

            MetricGeezer.Send(f => f.OnLifeOpen("tests"));

            var post = _server.NextRequest("POST", TimeSpan.FromSeconds(15));
            Assert.Equal("/mp/collect", post.Url.AbsolutePath);
            // Both query values come from the credential response the server hands out.
            Assert.Contains("api_secret=secret-1", post.Url.Query);
            Assert.Contains("measurement_id=G-TEST", post.Url.Query);

            var body = JObject.Parse(post.Body);
            Assert.Equal("client-1", (string)body["client_id"]);
            // With no user status set, the events go out as unknown billing and not authed.
            Assert.Equal("unknown", (string)body["user_properties"]["billing_status"]["value"]);
            Assert.Equal("not_authed", (string)body["user_properties"]["authed"]["value"]);
            var evt = Assert.Single((JArray)body["events"]);
            Assert.Equal("life_open", (string)evt["name"]);
            Assert.Equal("tests", (string)evt["params"]["source"]);
            Assert.Equal("1.2.3", (string)evt["params"]["product_version"]);
            Assert.Equal("windows", (string)evt["params"]["platform"]);
            Assert.Equal("av", (string)evt["params"]["core_technology"]);

            // The server records a request only after replying, and the count rises on the client
            // side after that, so it is polled.
            Assert.True(SpinWait.SpinUntil(() => MetricGeezer.SentCount == 1, 5000));
        }

        [Fact]
        public void FailingEndpointIsPolledWithBackoffAndBatchIsRetried()
        {
            // Each counter is decremented per request and fails while the result is at least 0.
            // From 2, the results are 1 and 0 (two 500s), then -1 (success).
            _server.CredentialFailures = 2;
            _server.CollectFailures = 2;
            StartGeezer();

            MetricGeezer.Send(f => f.OnLifeOpen("tests"));

            // Start-up fetch and the immediate re-check fail; the next fetch waits for the backoff.
            var get1 = _server.NextRequest("GET", TimeSpan.FromSeconds(5));
            var get2 = _server.NextRequest("GET", TimeSpan.FromSeconds(5));
            var get3 = _server.NextRequest("GET", TimeSpan.FromSeconds(10));
            // A fetch sent straight away would fall well under 1900 ms.
            Assert.True(get3.At - get2.At >= TimeSpan.FromMilliseconds(1900), $"no backoff: {(get3.At - get2.At).TotalMilliseconds} ms");

            // The batch fails twice with 500 and goes through on the third try.
            var posts = Enumerable.Range(0, 3).Select(_ => _server.NextRequest("POST", TimeSpan.FromSeconds(10))).ToList();
            Assert.Equal(new[] { 500, 500, 204 }, posts.Select(p => p.Status));
            // Every try carries the same body: the batch is resent as it was, not rebuilt.
            Assert.All(posts, p => Assert.Equal(posts[0].Body, p.Body));
            Assert.True(SpinWait.SpinUntil(() => MetricGeezer.SentCount == 1, 5000));
            // Failed tries do not count as sent batches.
            Assert.Equal(1, MetricGeezer.BatchesSentCount);
        }

        [Fact]
        public void EventWaitingForItsBatchIsSentOnShutdown()
        {
            // With a 60 s buffer, the only way the batch can reach the server within the 10 s wait
            // is Shutdown.
            StartGeezer(bufferMs: 60000);
            MetricGeezer.Send(f => f.OnLifeOpen("tests"));

            // The consumer has taken the event into its batch and waits out the buffer time.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var queue = typeof(MetricGeezer).GetField("_metricQueue", flags).GetValue(typeof(MetricGeezer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            // QueueLength 0 means the consumer has taken the event. Shutting down earlier would
            // test an event still in the queue, not one in a batch.
            Assert.True(SpinWait.SpinUntil(() => (long)queue.GetType().GetProperty("QueueLength", flags).GetValue(queue) == 0, 10000));

            MetricGeezer.Shutdown(true);

            var body = JObject.Parse(_server.NextRequest("POST", TimeSpan.FromSeconds(10)).Body);
            Assert.Equal("life_open", (string)Assert.Single((JArray)body["events"])["name"]);
        }

        /// <summary>
        /// Builds the singleton as MetricGeezer's constructor does, with the Windows platform values:
        /// Converters.GetPlatformEnum refuses Linux, where these tests run.
        /// </summary>
        private static void StartGeezer(int bufferMs = 20)
        {
            var options = new MetricGeezerOptions(MetricBrand.ZensaRel)
            {
                ProductVersion = new Version(1, 2, 3),
                ClientId = "client-1",
                BufferTime = TimeSpan.FromMilliseconds(bufferMs),
            };

            var asm = typeof(MetricGeezer).Assembly;
            // The constructor is skipped, and every field it would set is set below; any field not
            // set keeps its default.
            var geezer = (MetricGeezer)RuntimeHelpers.GetUninitializedObject(typeof(MetricGeezer));
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            void Set(string field, object value) => typeof(MetricGeezer).GetField(field, flags).SetValue(geezer, value);

            // A previous run's saved queue would be sent first.
            var queueFile = Path.Combine(Path.GetTempPath(), options.Brand + Assembly.GetEntryAssembly()?.GetName().Name + "_metric-geezer.queue");
            File.Delete(queueFile);

            Set("_options", options);
            Set("_currentUserStatus", Activator.CreateInstance(asm.GetType("metric_geezer.MetricUserStatus"), true));
            Set("_apiClient", new Client(GlobalConfiguration.Instance.BasePath, options.ProductVersion, PlatformEnum.Windows, 10,
                new Version(10, 0, 19045), Converters.GetArch(), Converters.ToCoreTechnology(options.Brand),
                options.Brand.ToString().ToLowerInvariant(), options.ClientId, options.Logger));
            // The singleton is published and its other fields are set before the queue is built
            // with it.
            typeof(MetricGeezer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, geezer);
            // Public is added so the constructor is found whether or not it is public.
            Set("_metricQueue", Activator.CreateInstance(asm.GetType("metric_geezer.MetricQueue"), flags | BindingFlags.Public, null, new object[] { geezer }, null));
        }

        private sealed record Request(string Method, Uri Url, string Body, int Status, DateTime At);

        /// <summary>
        /// The metrics backend on 127.0.0.1: the credential route hands out the collect endpoint on the
        /// same server; either route can be made to answer 500 a given number of times first.
        /// </summary>
        private sealed class MetricsServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly BlockingCollection<Request> _requests = new BlockingCollection<Request>();
            public string BaseUrl { get; }
            public int CredentialFailures;
            public int CollectFailures;

            public MetricsServer()
            {
                // Port 0 lets the system pick a free port. The probe is stopped so HttpListener
                // can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                BaseUrl = $"http://127.0.0.1:{port}";
                _listener.Prefixes.Add(BaseUrl + "/");
                _listener.Start();
                Task.Run(Serve);
            }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContextAsync throws once the listener is closed, which ends the loop.
                    try { ctx = await _listener.GetContextAsync(); }
                    catch { return; }

                    string body;
                    // The body is read before replying so it can be recorded.
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();

                    var isCredential = ctx.Request.Url.AbsolutePath == "/v1/firebase-credential";
                    var fail = isCredential ? Interlocked.Decrement(ref CredentialFailures) >= 0 : Interlocked.Decrement(ref CollectFailures) >= 0;
                    // Credential requests succeed with 200 and a body, collect requests with 204
                    // and none.
                    var status = fail ? 500 : isCredential ? 200 : 204;

                    ctx.Response.StatusCode = status;
                    if (status == 200)
                    {
                        // The collect endpoint points back at this same server.
                        var json = Encoding.UTF8.GetBytes($"{{\"enabled\":true,\"event_endpoint\":\"{BaseUrl}/mp/collect\",\"api_secret\":\"secret-1\",\"measurement_id\":\"G-TEST\"}}");
                        ctx.Response.ContentType = "application/json";
                        ctx.Response.OutputStream.Write(json);
                    }
                    ctx.Response.Close();
                    // Recorded after the response is closed, so At is the moment of the reply.
                    _requests.Add(new Request(ctx.Request.HttpMethod, ctx.Request.Url, body, status, DateTime.UtcNow));
                }
            }

            public Request NextRequest(string method, TimeSpan timeout)
            {
                var sw = Stopwatch.StartNew();
                // Each wait uses only the time left. Requests of the other method taken meanwhile
                // are dropped.
                while (_requests.TryTake(out var request, timeout - sw.Elapsed > TimeSpan.Zero ? timeout - sw.Elapsed : TimeSpan.Zero))
                {
                    if (request.Method == method)
                        return request;
                }
                throw new TimeoutException($"no {method} request within {timeout}");
            }

            public void Dispose()
            {
                // Closing stops IsListening and makes the pending GetContextAsync throw, ending
                // Serve.
                _listener.Close();
            }
        }
    }
}
