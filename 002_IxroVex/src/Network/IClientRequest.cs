using System.IO;

namespace Network
{
    /// <summary>
    /// A client side request that can be sent to a server.
    /// </summary>
    public interface IClientRequest : IRequest
    {
        /// <summary>
        /// Writes the raw stream of bytes to the Stream object.
        /// This method calls the Serialize method and writes the
        /// raw bytes to the stream.
        /// </summary>
        /// <param name="stream"></param>
        void WriteTo(Stream stream);

        /// <summary>
        /// Returns the raw bytes that are to be sent to the server
        /// </summary>
        /// <returns></returns>
        byte[] GetBytes();
    }
}
