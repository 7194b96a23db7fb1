using System.Collections.Generic;

namespace Network.Dns
{
    /// <summary>
    /// A domain name as its labels, most specific first: "host.local" is { "host", "local" }.
    /// </summary>
    public class DomainName : List<string>
    {
        public DomainName()
        {
        }

        /// <summary>
        /// Splits a dotted name into its labels.
        /// </summary>
        public DomainName(string name)
            : base(name.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
        }

        public override string ToString()
        {
            return string.Join(".", this);
        }
    }
}
