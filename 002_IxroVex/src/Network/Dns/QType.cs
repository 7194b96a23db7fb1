using System;

namespace Network.Dns
{
    /// <summary>
    /// Every value here is one lower than the Type member of the same name (A is 0 here, 1 in
    /// Type), so the two enums cannot be cast into each other.
    /// </summary>
    public enum QType
    {
        A = 0x0000,
        NS = 0x0001,
        [Obsolete("Use MX Instead")]
        MD = 0x0002,
        [Obsolete("Use MX Instead")]
        MF = 0x0003,
        CNAME = 0x0004,
        SOA = 0x0005,
        [Obsolete("Experimental")]
        MB = 0x0006,
        [Obsolete("Experimental")]
        MG = 0x0007,
        [Obsolete("Experimental")]
        MR = 0x0008,
        [Obsolete("Experimental")]
        NULL = 0x0009,
        WKS = 0x000A,
        PTR = 0x000B,
        HINFO = 0x000C,
        MINFO = 0x000D,
        MX = 0x000E,
        TXT = 0x000F,
        /// <summary>
        /// Query-only types placed from 0xFC upward.
        /// </summary>
        AXFR = 0x00FC,
        MAILB = 0x00FD,
        [Obsolete("Use MX Instead")]
        MAILA = 0x00FE,
        ALL = 0x00FF
    }
}
