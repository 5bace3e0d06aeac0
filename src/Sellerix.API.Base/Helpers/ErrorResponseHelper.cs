/*
 * Builds error replies for protocol operations in three forms: an operation response object, a
 * serialized HTTP message and a Web API action result. Each form wraps the one below it, so every
 * path logs the failure once at error level.
 */
#region

using Sellerix.Logger;
using Sellerix.Protocol.Http.RequestAndResponse;
using Sellerix.Protocol.RequestAndResponse;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;

#endregion

namespace Sellerix.API.Base.Helpers
{
    public static class ErrorResponseHelper
    {
        [NonAction]
        public static HttpResponseMessage ErrorResponseMessage(
            byte operationId, string operationName, short errorCode, string errorCodeName, string message)
        {
            var response = ErrorOperationResponse(operationId, operationName, errorCode, errorCodeName, message);
            // Serialization and headers come from ResponseHelper, so the error goes out with
            // status 200 and the error code travels in the body.
            return ResponseHelper.ResponseMessage(response);
        }

        [NonAction]
        public static IHttpOperationResponse ErrorOperationResponse(
            byte operationId, string operationName, short errorCode, string errorCodeName, string message)
        {
            if (Log.ShouldLog(LogLevel.Error))
            {
                Log.Error("[{0}] '{1}' Failed. Error: code={2} '{3}', message={4}",
                    operationId, operationName, errorCode, errorCodeName, message);
            }
            // The response carries the operation id, the message and the error code. operationName
            // and errorCodeName appear only in the log line.
            var response = new CustomHttpOperationResponse(operationId);
            response.SetResponse(message, errorCode);
            return response;
        }

        [NonAction]
        public static ResponseMessageResult ErrorResponse(
            byte operationId, string operationName, short errorCode, string errorCodeName, string message)
        {
            return new ResponseMessageResult(ErrorResponseMessage(operationId, operationName, errorCode, errorCodeName, message));
        }
    }
}
