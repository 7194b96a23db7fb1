using System;

namespace Network.Dns
{
    /// <summary>
    /// Every value here equals the Type member of the same name (A is 1 here and in
    /// Type), so the two enums can be cast into each other.
    /// </summary>
    public enum QType
    {
        A = 0x0001,
        NS = 0x0002,
        [Obsolete("Use MX Instead")]
        MD = 0x0003,
        [Obsolete("Use MX Instead")]
        MF = 0x0004,
        CNAME = 0x0005,
        SOA = 0x0006,
        [Obsolete("Experimental")]
        MB = 0x0007,
        [Obsolete("Experimental")]
        MG = 0x0008,
        [Obsolete("Experimental")]
        MR = 0x0009,
        [Obsolete("Experimental")]
        NULL = 0x000A,
        WKS = 0x000B,
        PTR = 0x000C,
        HINFO = 0x000D,
        MINFO = 0x000E,
        MX = 0x000F,
        TXT = 0x0010,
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
