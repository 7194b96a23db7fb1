namespace Network.Dns
{
    /// <summary>
    ///  Response Code 
    /// Values: 
    ///       0      No error condition
    ///    1      Format error - The name server was 
    ///           unable to interpret the query.
    ///    2      Server failure - The name server was 
    ///           unable to process this query due to a
    ///           problem with the name server.
    ///    3      Name Error - Meaningful only for
    ///           responses from an authoritative name
    ///           server, this code signifies that the
    ///           domain name referenced in the query does
    ///           not exist.
    ///    4      Not Implemented - The name server does
    ///           not support the requested kind of query.
    ///    5      Refused - The name server refuses to
    ///           perform the specified operation for
    ///           policy reasons.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// Values match the DNS header RCODE field, 0 to 5 as listed above.
        /// </summary>
        NoError = 0,
        FormatRequestError = 1,
        ServerError = 2,
        /// <summary>
        /// Only meaningful from an authoritative server.
        /// </summary>
        NameNotExisting = 3,
        NotImplemented = 4,
        /// <summary>
        /// Refusal for policy reasons, not a processing failure.
        /// </summary>
        Denied = 5
    }
}
