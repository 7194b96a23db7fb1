// Stands in for the Bonjour library's found service (not served by a package registry): built from the
// records Makaretu.Dns receives.
using System;
using System.Collections.Generic;
using System.Linq;
using Network.Dns;
using Network.ZeroConf;
using Mdns = Makaretu.Dns;

namespace Network.Bonjour
{
    /// <summary>
    /// A service instance found by browsing: its name, the hosts and ports of its SRV records
    /// as end points, and the key=value pairs of its TXT record.
    /// </summary>
    public class Service : IService
    {
        private readonly BonjourServiceResolver resolver;
        private readonly List<EndPoint> addresses = new List<EndPoint>();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private DateTime renewed;

        internal Service(BonjourServiceResolver resolver, string protocol, Mdns.DomainName fullName)
        {
            this.resolver = resolver;
            Protocol = protocol;
            FullName = fullName;
            Name = fullName.Labels[0];
            State = State.Added;
        }

        /// <summary>
        /// The instance name with the service type and domain, e.g. "Room._raop._tcp.local".
        /// </summary>
        internal Mdns.DomainName FullName { get; private set; }

        public string Protocol { get; set; }

        public string Name { get; set; }

        public DomainName HostName { get; set; }

        public IList<EndPoint> Addresses
        {
            get { return addresses; }
        }

        public void AddAddress(EndPoint ep)
        {
            addresses.Add(ep);
            if (HostName == null)
            {
                HostName = ep.DomainName;
            }
        }

        public string this[string key]
        {
            get
            {
                string value;
                return properties.TryGetValue(key, out value) ? value : null;
            }
            set { properties[key] = value; }
        }

        public IEnumerable<KeyValuePair<string, string>> Properties
        {
            get { return properties; }
        }

        public State State { get; internal set; }

        public uint Ttl { get; private set; }

        public bool IsOutDated
        {
            get { return Ttl == 0 || DateTime.UtcNow > renewed.AddSeconds(Ttl); }
        }

        public void Renew(uint ttl)
        {
            Ttl = ttl;
            renewed = DateTime.UtcNow;
        }

        /// <summary>
        /// This library only browses; announcing a service is not part of it.
        /// </summary>
        public void Publish()
        {
            throw new NotSupportedException("Services can only be browsed, not published");
        }

        public void Stop()
        {
            throw new NotSupportedException("Services can only be browsed, not published");
        }

        public void Merge(IService service)
        {
            foreach (var ep in service.Addresses)
            {
                var known = addresses.FirstOrDefault(a => a.DomainName.SequenceEqual(ep.DomainName, StringComparer.OrdinalIgnoreCase) && a.Port == ep.Port);
                if (known == null)
                {
                    AddAddress(ep);
                    continue;
                }
                foreach (var ip in ep.Addresses.Where(ip => !known.Addresses.Contains(ip)))
                {
                    known.Addresses.Add(ip);
                }
            }
            foreach (var property in service.Properties)
            {
                this[property.Key] = property.Value;
            }
        }

        /// <summary>
        /// Asks for what is still missing: the SRV and TXT records of the instance, and the
        /// addresses of hosts that have none yet.
        /// </summary>
        public void Resolve()
        {
            var query = new Mdns.Message();
            if (addresses.Count == 0)
            {
                query.Questions.Add(new Mdns.Question { Name = FullName, Type = Mdns.DnsType.SRV });
                query.Questions.Add(new Mdns.Question { Name = FullName, Type = Mdns.DnsType.TXT });
            }
            foreach (var ep in addresses.Where(a => a.Addresses.Count == 0))
            {
                query.Questions.Add(new Mdns.Question { Name = new Mdns.DomainName(ep.DomainName.ToArray()), Type = Mdns.DnsType.A });
            }
            resolver.Query(query);
        }
    }
}
