/*
 * DNS record class codes; Obsolete with true makes any use of CS a compile error.
 */
using System;

namespace Network.Dns
{
    public enum Class
    {
        IN = 0x0001,
        [Obsolete("used only for examples in some obsolete RFCs", true)]
        CS = 0x0002,
        CH = 0x0003,
        HS = 0x0004
    }
}
