/*
 * Serves api/cancel for the cancellation test by cancelling, during the action, the
 * CancellationTokenSource that the test placed in the request's properties.
 */
using System.Threading;
using System.Web.Http;

namespace Sellerix.API.Base.Tests
{
    public class TestController : ApiController
    {
        [HttpGet, Route("api/cancel")]
        public IHttpActionResult GetCancel()
        {
            ((CancellationTokenSource)Request.Properties["cancellation"]).Cancel();
            // The action returns Ok, but the test expects 500 because the token was cancelled
            // while the request was running.
            return Ok();
        }
    }
}
