namespace Sellerix.Protocol.RequestAndResponse
{
    /// <summary>
    /// The body of an operation's answer, as a client of the protocol reads it: operation code, error code, message.
    /// </summary>
    public class OperationResponse
    {
        public OperationResponse(byte operationCode)
        {
            OperationCode = operationCode;
        }

        /// <summary>
        /// The declaration order of these three properties is the byte order on the wire;
        /// reordering them changes the format.
        /// </summary>
        public byte OperationCode { get; }

        /// <summary>
        /// This code is 0 until SetResponse is called, and it is written as two little-endian
        /// bytes.
        /// </summary>
        public short ErrorCode { get; private set; }

        /// <summary>
        /// This message is null until SetResponse is called, and a null message is written as a
        /// single zero byte.
        /// </summary>
        public string Message { get; private set; }

        public void SetResponse(string message, short errorCode)
        {
            Message = message;
            ErrorCode = errorCode;
        }
    }
}
