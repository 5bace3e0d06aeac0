/*
 * Authorization filter that rejects any request not made over HTTPS with a 403 and the reason
 * phrase "HTTPS Required". Setting the response stops the action from running; HTTPS requests fall
 * through to the base authorization.
 */
using System.Web.Http.Controllers;
using System.Net;
using System.Net.Http;
using System.Web.Http.Filters;

namespace Sellerix.API.Base.Filters
{
    public class RequireHttpsAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            // Checks the scheme of the request URI as the server sees it, so a plain http request
            // is refused.
            if (actionContext.Request.RequestUri.Scheme != System.Uri.UriSchemeHttps)
            {
                actionContext.Response = new HttpResponseMessage(HttpStatusCode.Forbidden)
                {
                    ReasonPhrase = "HTTPS Required"
                };
            }
            else
            {
                base.OnAuthorization(actionContext);
            }
        }
    }
}
