using System.IO;

namespace Network
{
    /// <summary>
    /// A client side request that can be sent to a server.
    /// Allows serialization through the GetBytes and WriteTo methods.
    /// </summary>
    public interface IClientRequestWriter : IClientRequest
    {
        /// <summary>
        /// Writes the raw stream of bytes to the writer.
        /// </summary>
        /// <param name="writer"></param>
        void WriteTo(BinaryWriter writer);
    }
}
