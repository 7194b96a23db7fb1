namespace Network
{
    /// <summary>
    /// Marker for anything sent back as a reply to a request.
    /// </summary>
    public interface IResponse
    {
    }
}
