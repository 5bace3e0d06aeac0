/*
 * Formatter registered for application/json that writes only protocol operation responses. It uses
 * the same ToBytes encoding and header copying as the binary formatter, so the media type picks
 * this writer while the body bytes still come from ToBytes. Reading accepts any target type but
 * always returns the raw body bytes.
 */
using Sellerix.ByteParser.DataTypes;
using Sellerix.Logger;
using Sellerix.Protocol.Http.RequestAndResponse;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.API.Base.MediaTypeFormatters
{
    public class JsonMediaTypeFormatter : MediaTypeFormatter
    {
        public JsonMediaTypeFormatter()
        {
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/json"));
        }

        public override bool CanReadType(Type type)
        {
            return true;
        }

        public override bool CanWriteType(Type type)
        {
            // Unlike the binary formatter, byte[] values are not writable here.
            return typeof(IHttpOperationResponse).IsAssignableFrom(type);
        }

        public override async Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                await readStream.CopyToAsync(ms);
                // The whole body is buffered and returned as a byte array, whatever the requested
                // type.
                return ms.ToArray();
            }
        }

        public override Task WriteToStreamAsync(Type type, object value, Stream writeStream, HttpContent content, TransportContext transportContext, CancellationToken cancellationToken)
        {
            var response = value as IHttpOperationResponse;
            // There is no byte[] pass-through here; every value goes through ToBytes with its
            // runtime type.
            byte[] bytes = value.ToBytes(value.GetType());
            if (response.Headers != null)
            {
                if (Log.ShouldLog(LogLevel.Debug))
                {
                    Log.Debug("[{0}] '{1}' Success. Response: length={2}, headers=[{3}]",
                        response.OperationCode, response.OperationCode, bytes.Length, String.Join(", ", response.Headers.Select(x => $"{x.Key}={x.Value}")));
                }

                // Copies each response header onto the content headers before the body is written.
                foreach (var header in response.Headers)
                    content.Headers.Add(header.Key, header.Value);
            }
            else if (Log.ShouldLog(LogLevel.Debug))
            {
                Log.Debug("[{0}] '{1}' Success. Response: length={2}, headers=[]",
                    response.OperationCode, response.OperationCode, bytes.Length);
            }
            // The token is passed on, so cancellation can stop the write partway.
            return writeStream.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
        }
    }
}
