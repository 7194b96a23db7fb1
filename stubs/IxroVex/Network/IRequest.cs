// Stands in for the Bonjour library's request marker (not served by a package registry).
namespace Network
{
    /// <summary>
    /// Marker for anything sent as a request, by a client or received by a server.
    /// </summary>
    public interface IRequest
    {
    }
}
