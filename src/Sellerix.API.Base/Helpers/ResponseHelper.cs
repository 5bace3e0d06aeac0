/*
 * Turns a protocol operation response into an HTTP reply. The object is serialized by its runtime
 * type into bytes and sent as application/octet-stream with status 200, and any headers it carries
 * are copied onto the content headers. When debug logging is on, it records the byte length and
 * the headers.
 */
#region

using Sellerix.Logger;
using Sellerix.Protocol;
using Sellerix.Protocol.Http.RequestAndResponse;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Results;

#endregion

namespace Sellerix.API.Base.Helpers
{
    public static class ResponseHelper
    {
        public static ResponseMessageResult Response(IHttpOperationResponse response)
        {
            return new ResponseMessageResult(ResponseMessage(response));
        }

        public static HttpResponseMessage ResponseMessage(IHttpOperationResponse response)
        {
            // Passes the runtime type, so the serializer sees the concrete response class rather
            // than the interface.
            var bytes = Serializer.Serialize(response, response.GetType());

            var responseMessage = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new ByteArrayContent(bytes)
            };
            responseMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            if (response.Headers != null)
            {
                if (Log.ShouldLog(LogLevel.Debug))
                {
                    Log.Debug("[{0}] '{1}' Success. Response: length={2}, headers=[{3}]",
                        response.OperationCode, response.OperationCode, bytes.Length, String.Join(", ", response.Headers.Select(x => $"{x.Key}={x.Value}")));
                }

                // Headers are added to Content.Headers, so a name that content headers do not
                // accept makes Add throw.
                foreach (var header in response.Headers)
                    responseMessage.Content.Headers.Add(header.Key, header.Value);
            }
            else if (Log.ShouldLog(LogLevel.Debug))
            {
                Log.Debug("[{0}] '{1}' Success. Response: length={2}, headers=[]",
                    response.OperationCode, response.OperationCode, bytes.Length);
            }
            return responseMessage;
        }
    }
}
