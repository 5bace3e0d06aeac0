/*
 * Adds HTTP headers to an operation response. The body bytes come from the inherited operation
 * code, error code and message, and Headers is left out of them.
 */
using Sellerix.Protocol.RequestAndResponse;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sellerix.Protocol.Http.RequestAndResponse
{
    public class CustomHttpOperationResponse : OperationResponse, IHttpOperationResponse
    {
        public CustomHttpOperationResponse(byte operationId) : base(operationId)
        {
        }

        /// <summary>
        /// Sent as HTTP headers, not in the body.
        /// </summary>
        [IgnoreDataMember]
        public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
    }
}
