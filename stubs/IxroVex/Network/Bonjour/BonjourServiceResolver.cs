// Stands in for the missing part of the mDNS/DNS-SD (Bonjour) library whose subset the program carries in
// Network/ (not served by a package registry): browsing a service type, handed on to Makaretu.Dns's MulticastService.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Network.ZeroConf;
using Mdns = Makaretu.Dns;

namespace Network.Bonjour
{
    /// <summary>
    /// Browses a service type over multicast DNS through Makaretu's MulticastService: asks for the
    /// PTR records of the type, reads the PTR, SRV, TXT and A/AAAA records of the answers and raises
    /// ServiceFound for each instance that has an address, and ServiceRemoved when it says goodbye
    /// or expires.
    /// </summary>
    public class BonjourServiceResolver : IServiceResolver
    {
        /// <summary>
        /// Browsing asks again this often, so that live services are renewed.
        /// </summary>
        private static readonly TimeSpan QueryInterval = TimeSpan.FromMinutes(1);

        private readonly Func<IEnumerable<NetworkInterface>, IEnumerable<NetworkInterface>> networkInterfaces;
        private readonly Dictionary<Mdns.DomainName, Service> services = new Dictionary<Mdns.DomainName, Service>();
        private Mdns.MulticastService mdns;
        private Timer timer;
        private string protocol;
        private Mdns.DomainName browsed;

        public event ObjectEvent<IService> ServiceFound;
        public event ObjectEvent<IService> ServiceRemoved;

        /// <summary>
        /// Browses on the network interfaces the filter picks, on all multicast ones when none is given.
        /// </summary>
        public BonjourServiceResolver(Func<IEnumerable<NetworkInterface>, IEnumerable<NetworkInterface>> networkInterfaces = null)
        {
            this.networkInterfaces = networkInterfaces;
        }

        /// <summary>
        /// Starts browsing a service type such as "_raop._tcp" in the "local" domain; the events
        /// are raised on the receiving thread.
        /// </summary>
        public void Resolve(string protocol)
        {
            this.protocol = protocol;
            browsed = new Mdns.DomainName(protocol + ".local");
            mdns = new Mdns.MulticastService(networkInterfaces);
            mdns.AnswerReceived += (sender, e) => Update(Read(e.Message));
            mdns.Start();
            timer = new Timer(state => Browse(), null, TimeSpan.Zero, QueryInterval);
        }

        /// <summary>
        /// Browses until maxCountServices are found or the timeout passes; fewer than
        /// minCountServices by then throws a TimeoutException.
        /// </summary>
        public IList<IService> Resolve(string protocol, TimeSpan timeout, int minCountServices, int maxCountServices)
        {
            var found = new List<IService>();
            using (var enough = new ManualResetEvent(false))
            {
                ObjectEvent<IService> onFound = service =>
                {
                    lock (found)
                    {
                        if (!found.Contains(service))
                        {
                            found.Add(service);
                        }
                        if (found.Count >= maxCountServices)
                        {
                            enough.Set();
                        }
                    }
                };
                ServiceFound += onFound;
                Resolve(protocol);
                enough.WaitOne(timeout);
                ServiceFound -= onFound;
            }
            lock (found)
            {
                if (found.Count < minCountServices)
                {
                    throw new TimeoutException(string.Format("{0} of {1} {2} services found", found.Count, minCountServices, protocol));
                }
                return found.ToList();
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            if (mdns != null)
            {
                mdns.Dispose();
                mdns = null;
            }
        }

        /// <summary>
        /// Sends a query with the given questions; nothing when there are none. A send that fails
        /// (stopped service, no route) is left to the next browse.
        /// </summary>
        internal void Query(Mdns.Message query)
        {
            var service = mdns;
            if (service == null || query.Questions.Count == 0)
            {
                return;
            }
            try
            {
                service.SendQuery(query);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks for the instances of the browsed type and drops those that have expired.
        /// </summary>
        private void Browse()
        {
            var query = new Mdns.Message();
            query.Questions.Add(new Mdns.Question { Name = browsed, Type = Mdns.DnsType.PTR });
            Query(query);
            List<Service> expired;
            lock (services)
            {
                expired = services.Values.Where(s => s.IsOutDated).ToList();
            }
            Update(expired);
        }

        /// <summary>
        /// Applies the records of an answer to the services and returns the services they touch.
        /// </summary>
        private List<Service> Read(Mdns.Message message)
        {
            var records = message.Answers.Concat(message.AuthorityRecords).Concat(message.AdditionalRecords).ToList();
            var touched = new List<Service>();
            lock (services)
            {
                foreach (var ptr in records.OfType<Mdns.PTRRecord>().Where(r => r.Name == browsed))
                {
                    Service service;
                    if (!services.TryGetValue(ptr.DomainName, out service))
                    {
                        service = new Service(this, protocol, ptr.DomainName);
                        services[ptr.DomainName] = service;
                    }
                    service.Renew((uint)ptr.TTL.TotalSeconds);
                    touched.Add(service);
                }
                foreach (var service in services.Values)
                {
                    foreach (var record in records.Where(r => r.Name == service.FullName))
                    {
                        var srv = record as Mdns.SRVRecord;
                        var txt = record as Mdns.TXTRecord;
                        if (srv != null && !service.Addresses.Any(ep => Same(ep.DomainName, srv.Target) && ep.Port == srv.Port))
                        {
                            service.AddAddress(new Dns.EndPoint { DomainName = new Dns.DomainName(srv.Target.Labels), Port = srv.Port });
                        }
                        foreach (var text in txt == null ? new List<string>() : txt.Strings)
                        {
                            int equals = text.IndexOf('=');
                            service[equals < 0 ? text : text.Substring(0, equals)] = equals < 0 ? string.Empty : text.Substring(equals + 1);
                        }
                        touched.Add(service);
                    }
                    foreach (var ep in service.Addresses)
                    {
                        foreach (var record in records.OfType<Mdns.AddressRecord>()
                            .Where(r => Same(ep.DomainName, r.Name) && !ep.Addresses.Contains(r.Address)))
                        {
                            ep.Addresses.Add(record.Address);
                            touched.Add(service);
                        }
                    }
                }
            }
            return touched.Distinct().ToList();
        }

        /// <summary>
        /// Raises ServiceRemoved for outdated services that were announced, ServiceFound for those
        /// with an address, and asks for the records the others still miss.
        /// </summary>
        private void Update(List<Service> touched)
        {
            foreach (var service in touched)
            {
                if (service.IsOutDated)
                {
                    lock (services)
                    {
                        services.Remove(service.FullName);
                    }
                    bool announced = service.State != State.Added;
                    service.State = State.Removed;
                    if (announced && ServiceRemoved != null)
                    {
                        ServiceRemoved(service);
                    }
                }
                else if (service.Addresses.Any(ep => ep.Addresses.Count > 0))
                {
                    if (service.State != State.Added)
                    {
                        service.State = State.Updated;
                    }
                    if (ServiceFound != null)
                    {
                        ServiceFound(service);
                    }
                    service.State = State.UpToDate;
                }
                else
                {
                    service.Resolve();
                }
            }
        }

        private static bool Same(Dns.DomainName host, Mdns.DomainName name)
        {
            return host.SequenceEqual(name.Labels, StringComparer.OrdinalIgnoreCase);
        }
    }
}
