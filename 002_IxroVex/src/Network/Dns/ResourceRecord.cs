using System.Collections.Generic;
using System.Net;

namespace Network.Dns
{
    /// <summary>
    /// A resource record as read from a message. Only the data of the record types service
    /// discovery reads is kept: Target for PTR, SRV and CNAME, Port for SRV, Address for A and
    /// AAAA, Texts for TXT.
    /// </summary>
    public class ResourceRecord
    {
        public DomainName Name { get; set; }

        public Type Type { get; set; }

        public Class Class { get; set; }

        /// <summary>
        /// Seconds the record stays valid; 0 in multicast DNS says the record is gone.
        /// </summary>
        public uint Ttl { get; set; }

        public DomainName Target { get; set; }

        public ushort Port { get; set; }

        public IPAddress Address { get; set; }

        public IList<string> Texts { get; set; }
    }
}
