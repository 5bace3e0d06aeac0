/*
 * Turns on attribute routing, adds the sign-in handler and then the cancellation handler, applies
 * the exception filter to every action, and puts the binary formatter and then the JSON formatter
 * ahead of the default formatters.
 */
using Sellerix.API.Base.DelegatingHandlers;
using Sellerix.API.Base.Filters;
using Sellerix.API.Base.MediaTypeFormatters;
using SignIn;
using System.Web.Http;

namespace Sellerix.API.Example
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            // Handlers see the request in the order they are added, so the principal is set before
            // the next handler and the controller run.
            config.MessageHandlers.Add(new SignInHandler());
            config.MessageHandlers.Add(new CancelledTaskBugWorkaroundMessageHandler());
            config.Filters.Add(new ExceptionHandlingAttribute());
            // Positions 0 and 1 put these formatters before the default ones. ApiTests expects
            // identical body bytes whether application/octet-stream or application/json is
            // negotiated.
            config.Formatters.Insert(0, new BinaryMediaTypeFormatter());
            config.Formatters.Insert(1, new JsonMediaTypeFormatter());
        }
    }
}
