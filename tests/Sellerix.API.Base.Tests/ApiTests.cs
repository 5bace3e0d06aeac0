/*
 * Sends requests straight into an in-memory HttpServer that WebApiConfig.Register configures, then
 * checks the status, body bytes and captured log events. Only the last test uses a socket, through
 * Program.Main. Logs, Configuration and Server are static and shared by every test, so log events
 * from earlier tests stay and can match later asserts. The platform test needs the PostgreSQL
 * database named by the PlatformVersions connection string and rewrites its platforms table.
 * TestController is found by attribute routing in the loaded test assembly.
 */
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Newtonsoft.Json;
using Npgsql;
using Sellerix.API.Example;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Http;
using Xunit;

namespace Sellerix.API.Base.Tests
{
    /// <summary>
    /// Each feature of the library, through Web API's HttpServer configured as the example site configures it.
    /// </summary>
    public class ApiTests
    {
        /// <summary>
        /// Events stay in memory for the whole run, and Logged searches all of them.
        /// </summary>
        private static readonly MemoryAppender Logs = new MemoryAppender();
        private static readonly HttpConfiguration Configuration = new HttpConfiguration();
        private static readonly HttpMessageInvoker Server = new HttpMessageInvoker(new HttpServer(Configuration));

        /// <summary>
        /// HttpServer sets up its configuration on the first request, so routes registered here,
        /// after Server is built, still take effect.
        /// </summary>
        static ApiTests()
        {
            BasicConfigurator.Configure(Logs);
            WebApiConfig.Register(Configuration);
        }

        private static HttpResponseMessage Send(HttpRequestMessage request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Server.SendAsync(request, cancellationToken).Result;
        }

        private static HttpRequestMessage Get(string path, string scheme = "http")
        {
            // The scheme is the only difference between the http and https requests in the
            // RequireHttps test.
            return new HttpRequestMessage(HttpMethod.Get, $"{scheme}://localhost/api/{path}");
        }

        private static HttpRequestMessage SignedIn(HttpRequestMessage request, string userId)
        {
            // SignInHandler reads this header and signs the request in with that id as its
            // NameIdentifier claim.
            request.Headers.Add("X-USER-ID", userId);
            return request;
        }

        private static string Text(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

        private static byte[] Bytes(HttpResponseMessage response) => response.Content.ReadAsByteArrayAsync().Result;

        /// <summary>
        /// StartsWith lets a logged line that carries more text after the expected prefix still
        /// match.
        /// </summary>
        private static bool Logged(Level level, string message) => Logs.GetEvents().Any(x => x.Level == level && x.RenderedMessage.StartsWith(message));

        [Fact]
        public void UserIdIsTheSignedInUsersIdElseZero()
        {
            Assert.Equal("42", Text(Send(SignedIn(Get("user"), "42"))));
            // Without the header no claim is set, and the expected id is 0.
            Assert.Equal("0", Text(Send(Get("user"))));
        }

        [Theory]
        [InlineData("5", 5)]
        [InlineData(null, 3)]
        [InlineData("", 3)]
        [InlineData("abc", 3)]
        public void PlatformIsTheHeaderElseTheDatabasesFirst(string header, byte expected)
        {
            using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["PlatformVersions"].ConnectionString))
            {
                connection.Open();
                // Every case starts from exactly the rows 3 and 5. A missing, empty or non-numeric
                // header such as "abc" falls back to 3, while "5" is taken as given.
                new NpgsqlCommand("TRUNCATE platforms; INSERT INTO platforms VALUES (3), (5)", connection).ExecuteNonQuery();
            }
            var request = Get("platform");
            if (header != null)
                request.Headers.Add("X-APP-PLATFORM", header);

            Assert.Equal(expected.ToString(), Text(Send(request)));
        }

        [Fact]
        public void AppIdIsValidOnlyForAGuid()
        {
            // Guid.NewGuid() is formatted with hyphens, such as "d3b0…-…", and passes; "app" does
            // not.
            Assert.Equal("true", Text(Send(Get("app?id=" + Guid.NewGuid()))));
            Assert.Equal("false", Text(Send(Get("app?id=app"))));
        }

        [Fact]
        public void BadRequestIsLoggedAsAWarningAndAnswered400()
        {
            var response = Send(Get("bad"));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("no {name}", Text(response));
            Assert.True(Logged(Level.Warn, "no {name}"));
        }

        [Fact]
        public void RequestHeadersAreLowerCasedWithTheirFirstValue()
        {
            var request = Get("headers");
            // Both values go into one header, but the answer lists it under the lowercased name
            // "x-test" with only its first value.
            request.Headers.Add("X-Test", new[] { "a", "b" });

            var headers = JsonConvert.DeserializeObject<Dictionary<string, string>>(Text(Send(request)));
            Assert.Equal("a", headers["x-test"]);
        }

        [Fact]
        public void CancelledRequestIsAnswered500AndLogged()
        {
            using (var cancellation = new CancellationTokenSource())
            {
                var request = Get("cancel");
                // The source rides in the request's properties so that TestController can cancel
                // the very token the pipeline is running with. The request is then answered with
                // 500 and a warning that names its URL.
                request.Properties["cancellation"] = cancellation;

                Assert.Equal(HttpStatusCode.InternalServerError, Send(request, cancellation.Token).StatusCode);
                Assert.True(Logged(Level.Warn, "CancelledTaskBugWorkaroundMessageHandler url: 'http://localhost/api/cancel'"));
            }
        }

        [Fact]
        public void CustomFilterReachesItsControllerBeforeAndAfterTheAction()
        {
            // X-User is added after the action and "Before user 7" is logged before it, so this
            // one request shows the filter on both sides.
            var response = Send(SignedIn(Get("user"), "7"));

            Assert.Equal("7", response.Headers.GetValues("X-User").Single());
            Assert.True(Logged(Level.Info, "Before user 7"));
        }

        [Fact]
        public void ExceptionIsLoggedWithItsUriAndMethod()
        {
            Assert.Equal(HttpStatusCode.InternalServerError, Send(Get("throw")).StatusCode);
            // The logged line starts with the request's URI and then its method, GET.
            Assert.True(Logged(Level.Error, "Uri: http://localhost/api/throw, properties GET"));
        }

        [Fact]
        public void HttpsIsRequired()
        {
            var response = Send(Get("secure"));

            // The reason phrase is checked as well as the status, because it tells this rejection
            // apart from other 403 answers.
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.Equal("HTTPS Required", response.ReasonPhrase);
            Assert.Equal(HttpStatusCode.OK, Send(Get("secure", "https")).StatusCode);
        }

        [Fact]
        public void ErrorResponseIsLoggedAndAnsweredAsBinary()
        {
            var response = Send(Get("error"));

            Assert.Equal("application/octet-stream", response.Content.Headers.ContentType.MediaType);
            // 7 is the operation code, {3, 0} the short error code, and 4 the length of "gone",
            // which follows as {103, 111, 110, 101}. No Accept header is sent, yet the answer is
            // binary.
            Assert.Equal(new byte[] { 7, 3, 0, 4, 103, 111, 110, 101 }, Bytes(response));
            Assert.True(Logged(Level.Error, "[7] 'Test' Failed. Error: code=3 'NotFound', message=gone"));
        }

        [Fact]
        public void ResponseIsAnsweredAsBinaryWithItsHeaders()
        {
            var response = Send(Get("response"));

            // X-Token comes back as a content header and adds nothing to the six body bytes.
            Assert.Equal(new byte[] { 5, 0, 0, 2, 111, 107 }, Bytes(response));
            Assert.Equal("abc", response.Content.Headers.GetValues("X-Token").Single());
        }

        [Theory]
        [InlineData("application/octet-stream")]
        [InlineData("application/json")]
        public void FormatterReadsTheBodyAsBytesAndWritesTheResponse(string mediaType)
        {
            // The same body "hi" goes in and {9, 0, 0, 2, 104, 105} comes out for both media
            // types; only the answer's Content-Type follows the one negotiated.
            var request = new HttpRequestMessage(HttpMethod.Post, "http://localhost/api/echo") { Content = new ByteArrayContent(Encoding.UTF8.GetBytes("hi")) };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue(mediaType);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));

            var response = Send(request);
            Assert.Equal(new byte[] { 9, 0, 0, 2, 104, 105 }, Bytes(response));
            Assert.Equal(mediaType, response.Content.Headers.ContentType.MediaType);
            Assert.Equal("2", response.Content.Headers.GetValues("X-Length").Single());
        }

        [Fact]
        public void ByteArrayIsAnsweredAsIs()
        {
            var response = Send(Get("bytes"));

            Assert.Equal("application/octet-stream", response.Content.Headers.ContentType.MediaType);
            // A byte[] result is sent as it is, with no Int32 length prefix in front, unlike the
            // form that ObjectExtensions writes.
            Assert.Equal(new byte[] { 104, 105 }, Bytes(response));
        }

        [Fact]
        public void ExampleHostAnswersWithTheStatusHeadersAndBody()
        {
            // Main never returns, so it runs on a background thread that ends with the test
            // process, and port 5123 must be free. The two-second sleep is the only wait for the
            // listener to start.
            new Thread(() => Program.Main(new[] { "http://127.0.0.1:5123/" })) { IsBackground = true }.Start();
            Thread.Sleep(2000);
            var content = new ByteArrayContent(Encoding.UTF8.GetBytes("hi"));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = new HttpClient().PostAsync("http://127.0.0.1:5123/api/echo", content).Result;
            Assert.Equal(new byte[] { 9, 0, 0, 2, 104, 105 }, Bytes(response));
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            // Through the listener, X-Length arrives as an ordinary header, and HttpClient files
            // it under the response headers rather than the content headers.
            Assert.Equal("2", response.Headers.GetValues("X-Length").Single());

            // With linger set to true and a timeout of 0, disposing the client resets the
            // connection. The client reads one byte of the 3,000,000-byte echo and then resets, so
            // the host's write fails part way.
            using (var client = new TcpClient("127.0.0.1", 5123) { LingerState = new LingerOption(true, 0) })
            {
                var head = Encoding.ASCII.GetBytes("POST /api/echo HTTP/1.1\r\nHost: 127.0.0.1:5123\r\nContent-Type: application/octet-stream\r\nContent-Length: 3000000\r\n\r\n");
                client.GetStream().Write(head, 0, head.Length);
                client.GetStream().Write(new byte[3000000], 0, 3000000);
                client.GetStream().ReadByte();
            }
            // A new request is still answered, which shows the host's loop went on after the
            // aborted connection.
            Assert.Equal(HttpStatusCode.OK, new HttpClient().GetAsync("http://127.0.0.1:5123/api/user").Result.StatusCode);
        }
    }
}
