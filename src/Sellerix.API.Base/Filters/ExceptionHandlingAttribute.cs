/*
 * Exception filter that logs each unhandled action exception through log4net, with the request
 * URI, the HTTP method and the exception. It sets no response, so the pipeline's usual error
 * handling still produces the reply.
 */
using System.Reflection;
using log4net;
using System.Web.Http.Filters;

namespace Sellerix.API.Base.Filters
{
    public class ExceptionHandlingAttribute : ExceptionFilterAttribute
    {
        private ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnException(HttpActionExecutedContext context)
        {
            if (context != null)
            {
                logger.ErrorFormat("Uri: {0}, properties {1}\r\n{2}", context.Request.RequestUri,
                    context.Request.Method, context.Exception);
            }
        }
    }
}
