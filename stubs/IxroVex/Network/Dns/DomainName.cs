// Stands in for the Bonjour library's DNS domain name (not served by a package registry).
using System.Collections.Generic;

namespace Network.Dns
{
    /// <summary>
    /// A domain name as its labels, most specific first: "host.local" is { "host", "local" }.
    /// </summary>
    public class DomainName : List<string>
    {
        public DomainName(IEnumerable<string> labels)
            : base(labels)
        {
        }

        public override string ToString()
        {
            return string.Join(".", this);
        }
    }
}
