// Stands in for the Bonjour library's response marker (not served by a package registry).
namespace Network
{
    /// <summary>
    /// Marker for anything sent back as a reply to a request.
    /// </summary>
    public interface IResponse
    {
    }
}
