/*
 * Serves one request at a time on the calling thread. Each HttpListener request is copied into an
 * HttpRequestMessage, run through the same Web API pipeline that WebApiConfig sets up, and the
 * status, headers and body of the answer are copied back. If anything throws while answering, that
 * connection is aborted and the loop waits for the next request.
 */
using log4net.Config;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;

namespace Sellerix.API.Example
{
    /// <summary>
    /// Hosts the example site: hands each request heard on the address given as argument to Web API's HttpServer.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            var server = new HttpMessageInvoker(new HttpServer(config));
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine($"Listening on {args[0]}");

            while (true)
            {
                // GetContext blocks until a request arrives, and because Answer runs on this
                // thread, a second request waits until the first has been written.
                var context = listener.GetContext();
                try
                {
                    Answer(server, context);
                }
                catch (Exception)
                {
                    // Abort resets the connection without sending a response. The loop then
                    // carries on, which ApiTests checks by breaking off a large echo and then
                    // sending a new request.
                    context.Response.Abort();
                }
            }
        }

        private static void Answer(HttpMessageInvoker server, HttpListenerContext context)
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url)
            {
                Content = new StreamContent(context.Request.InputStream)
            };
            foreach (var name in context.Request.Headers.AllKeys)
            {
                var values = context.Request.Headers.GetValues(name);
                // Content headers such as Content-Type are refused by the request headers, so they
                // are added to Content.Headers instead.
                if (!request.Headers.TryAddWithoutValidation(name, values))
                    request.Content.Headers.TryAddWithoutValidation(name, values);
            }

            using (var response = server.SendAsync(request, CancellationToken.None).Result)
            {
                // A response without content still gets its status and headers written, with an
                // empty body.
                var content = response.Content ?? new ByteArrayContent(new byte[0]);
                var body = content.ReadAsByteArrayAsync().Result;
                context.Response.StatusCode = (int)response.StatusCode;
                context.Response.StatusDescription = response.ReasonPhrase;
                // Content-Length is left out because ContentLength64 sets it from the body's real
                // length; a header with several values is sent as one comma-joined value.
                foreach (var header in response.Headers.Concat(content.Headers).Where(x => x.Key != "Content-Length"))
                    context.Response.Headers.Add(header.Key, String.Join(",", header.Value));
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
