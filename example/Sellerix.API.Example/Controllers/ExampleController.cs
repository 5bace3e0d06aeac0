/*
 * Gives each feature of the base controller, its filters and its helpers one route under "api", so
 * that ApiTests can reach each one over HTTP and check what comes back. Most actions only hand
 * back a base member such as UserId, Platform or RequestHeaders. The others build an error, a
 * response object or raw bytes.
 */
using Sellerix.API.Base.Controllers;
using Sellerix.API.Base.Filters;
using Sellerix.API.Base.Helpers;
using Sellerix.API.Example.Filters;
using Sellerix.Protocol.Http.RequestAndResponse;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Http;

namespace Sellerix.API.Example.Controllers
{
    [RoutePrefix("api")]
    public class ExampleController : BaseApiController
    {
        /// <summary>
        /// UserFilter wraps this action, and ApiTests expects the controller's Id both in an Info
        /// log written before the action and in an X-User header added after it.
        /// </summary>
        [HttpGet, Route("user"), UserFilter]
        public long GetUser() => UserId;

        [HttpGet, Route("platform")]
        public byte GetPlatform() => Platform;

        [HttpGet, Route("headers")]
        public Dictionary<string, string> GetHeaders() => RequestHeaders();

        /// <summary>
        /// The braces are part of the text, and ApiTests expects "no {name}" unchanged in the body
        /// and in the warning log.
        /// </summary>
        [HttpGet, Route("bad")]
        public IHttpActionResult GetBad() => BadRequest("no {name}");

        [HttpGet, Route("app")]
        public bool GetApp(string id) => IsValidAppId(id);

        [HttpGet, Route("throw")]
        public IHttpActionResult GetThrow() => throw new InvalidOperationException("boom");

        [HttpGet, Route("secure"), RequireHttps]
        public IHttpActionResult GetSecure() => Ok();

        /// <summary>
        /// ApiTests expects the bytes 7, 3, 0, 4, 'g', 'o', 'n', 'e'. That is operation code 7,
        /// then error code 3 as a little-endian short, then "gone" behind its length. "Test" and
        /// "NotFound" appear only in the logged line.
        /// </summary>
        [HttpGet, Route("error")]
        public IHttpActionResult GetError() => ErrorResponseHelper.ErrorResponse(7, "Test", 3, "NotFound", "gone");

        [HttpGet, Route("response")]
        public IHttpActionResult GetResponse()
        {
            // Headers is marked [IgnoreDataMember], so X-Token is sent as a header and the body
            // stays {5, 0, 0, 2, 'o', 'k'}.
            var response = new CustomHttpOperationResponse(5) { Headers = { ["X-Token"] = "abc" } };
            response.SetResponse("ok", 0);
            return ResponseHelper.Response(response);
        }

        [HttpGet, Route("bytes")]
        public byte[] GetBytes() => Encoding.UTF8.GetBytes("hi");

        [HttpPost, Route("echo")]
        public CustomHttpOperationResponse PostEcho([FromBody] byte[] body)
        {
            // body.Length counts bytes, not characters, so "hi" gives "2".
            var response = new CustomHttpOperationResponse(9) { Headers = { ["X-Length"] = body.Length.ToString() } };
            response.SetResponse(Encoding.UTF8.GetString(body), 0);
            return response;
        }
    }
}
