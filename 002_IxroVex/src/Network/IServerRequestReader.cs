using System.IO;

namespace Network
{
    /// <summary>
    /// A request that comes from a client that is received by a server.
    /// </summary>
    public interface IServerRequestReader<TRequest> : IServerRequest<TRequest>
    {
        /// <summary>
        /// Constructs the concrete request handled by ResponseSender
        /// </summary>
        /// <returns></returns>
        TRequest GetRequest(BinaryReader writer);
    }
}
