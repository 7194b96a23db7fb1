using System.IO;

namespace Network
{
    /// <summary>
    /// A reply send from the server in response to a request previously
    /// received from a client.
    /// </summary>
    public interface IServerResponse : IResponse
    {
        /// <summary>
        /// Writes the raw stream of bytes to the Stream object.
        /// This method calls the Serialize method and writes the
        /// raw bytes to the stream.
        /// </summary>
        /// <param name="writer"></param>
        void WriteTo(Stream writer);

        /// <summary>
        /// Returns the raw bytes that are to be sent to the server
        /// </summary>
        /// <returns></returns>
        byte[] GetBytes();
    }
}
