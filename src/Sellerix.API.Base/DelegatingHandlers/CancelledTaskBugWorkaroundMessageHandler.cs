/*
 * Message handler that runs the rest of the pipeline and checks the request's cancellation token
 * once that finishes. If cancellation was requested, it discards the produced response, logs a
 * warning with the URL and returns an empty 500 response instead.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Sellerix.Logger;
using System.Net;

namespace Sellerix.API.Base.DelegatingHandlers
{
    public class CancelledTaskBugWorkaroundMessageHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                Log.Warn("CancelledTaskBugWorkaroundMessageHandler url: '{0}', error: {1}", request.RequestUri.ToString(), HttpStatusCode.InternalServerError);
                return new HttpResponseMessage(HttpStatusCode.InternalServerError);
            }

            return response;
        }
    }
}
