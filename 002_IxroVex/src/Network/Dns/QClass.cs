using System;

namespace Network.Dns
{
    /// <summary>
    /// QClass values are a superset of Class values;
    /// every Class is a valid QClass.
    /// </summary>
    public enum QClass
    {
        IN = 0x0001,
        [Obsolete("used only for examples in some obsolete RFCs", true)]
        CS = 0x0002,
        CH = 0x0003,
        HS = 0x0004,
        ALL = 0xFF
    }
}
