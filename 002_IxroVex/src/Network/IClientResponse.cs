using System.IO;

namespace Network
{
    /// <summary>
    /// A reply send from the server in response to a request previously
    /// received from a client.
    /// </summary>
    public interface IClientResponse<TResponse> : IResponse
    {

        /// <summary>
        /// Constructs the response from raw stream data.
        /// </summary>
        /// <returns></returns>
        TResponse GetResponse(Stream stream);

        /// <summary>
        /// Builds the response from a complete byte buffer rather than a stream.
        /// </summary>
        TResponse GetResponse(byte[] requestBytes);
    }
}
