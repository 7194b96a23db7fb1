// Stands in for the Bonjour library's DNS end point (not served by a package registry).
using System.Collections.Generic;
using System.Net;

namespace Network.Dns
{
    /// <summary>
    /// Where a service is reached: the host's domain name, its addresses and the port.
    /// </summary>
    public class EndPoint
    {
        public EndPoint()
        {
            Addresses = new List<IPAddress>();
        }

        public DomainName DomainName { get; set; }

        public IList<IPAddress> Addresses { get; private set; }

        public ushort Port { get; set; }
    }
}
