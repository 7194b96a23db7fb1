namespace Network.Dns
{
    /// <summary>
    /// standard query (QUERY)
    /// a standard query (QUERY) message.
    /// These bits are used to select the type of query. The semantics of
    /// the query type are shown below.
    /// (This is the OPCODE part of the DNS header.)
    /// </summary>
    public enum OpCode
    {
        /// <summary>
        /// The numeric value is what goes into the header OPCODE field.
        /// </summary>
        Query = 0,
        IQuery = 1,
        Status = 2
    }
}
