/*
 * What is needed to send a response over HTTP: its operation code and the headers to send beside
 * the body.
 */
using System.Collections.Generic;

namespace Sellerix.Protocol.Http.RequestAndResponse
{
    public interface IHttpOperationResponse
    {
        byte OperationCode { get; }

        IDictionary<string, string> Headers { get; }
    }
}
