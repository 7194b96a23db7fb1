namespace Network.Dns
{
    /// <summary>
    /// Is query or is answer
    /// </summary>
    public enum Qr
    {
        /// <summary>
        /// A single header bit: 0 for a query, 1 for a response.
        /// </summary>
        Query = 0,
        Answer = 1
    }
}
