/*
 * Base for action filters that need the controller. The two GetController overloads cast the
 * executing controller to BaseApiController, from either the before-action or the after-action
 * context, and each filter instance gets a log4net logger.
 */
using Sellerix.API.Base.Controllers;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using log4net;

namespace Sellerix.API.Base.Filters
{
    public abstract class BaseCustomFilter : ActionFilterAttribute
    {
        protected static BaseApiController GetController(HttpActionContext actionContext)
        {
            // The cast throws InvalidCastException when the controller does not derive from
            // BaseApiController.
            return (BaseApiController)actionContext.ControllerContext.Controller;
        }

        protected static BaseApiController GetController(HttpActionExecutedContext actionContext)
        {
            return (BaseApiController)actionContext.ActionContext.ControllerContext.Controller;
        }

        protected readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
