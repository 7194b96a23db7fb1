/*
 * DNS resource record type codes with explicit values, so declaration order doesn't matter: AAAA
 * is listed second but is 28. Unlike QType it has AAAA, SRV (33) and OPT (41), and it lacks the
 * query-only codes such as AXFR and ALL, so those values don't cast to named members across the
 * two enums.
 */
using System;

namespace Network.Dns
{
    public enum Type
    {
        A = 0x0001,
        AAAA = 0x001c, // 28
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
        SRV = 0x0021,
        OPT = 0x0029
    }
}
