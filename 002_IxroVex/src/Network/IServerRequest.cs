using System.IO;

namespace Network
{
    /// <summary>
    /// A request that comes from a client that is received by a server.
    /// </summary>
    public interface IServerRequest<RequestType> : IRequest
    {

        /// <summary>
        /// Constructs the concrete request handled by ResponseSender
        /// </summary>
        /// <returns></returns>
        RequestType GetRequest(Stream stream);

        /// <summary>
        /// Builds the request from a complete byte buffer rather than a stream.
        /// </summary>
        RequestType GetRequest(byte[] requestBytes);
    }
}
