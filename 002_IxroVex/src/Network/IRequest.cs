namespace Network
{
    /// <summary>
    /// Marker for anything sent as a request, by a client or received by a server.
    /// </summary>
    public interface IRequest
    {
    }
}
