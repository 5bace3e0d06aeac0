/*
 * Logs the controller's Id at Info before the action runs, and copies it into an X-User response
 * header after the action returns; GetController and Logger come from BaseCustomFilter.
 */
using Sellerix.API.Base.Filters;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Sellerix.API.Example.Filters
{
    public class UserFilter : BaseCustomFilter
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            Logger.Info($"Before user {GetController(actionContext).Id}");
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            actionExecutedContext.Response.Headers.Add("X-User", GetController(actionExecutedContext).Id);
        }
    }
}
