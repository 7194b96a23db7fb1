using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Network.Dns;
using Network.ZeroConf;

namespace Network.Bonjour
{
    /// <summary>
    /// Browses a service type over multicast DNS: asks the group for the PTR records of the type,
    /// reads the PTR, SRV, TXT and A/AAAA records of the answers and raises ServiceFound for each
    /// instance that has an address, and ServiceRemoved when it says goodbye or expires.
    /// </summary>
    public class BonjourServiceResolver : IServiceResolver
    {
        /// <summary>
        /// The multicast DNS group and port.
        /// </summary>
        public static readonly IPEndPoint MulticastEndPoint = new IPEndPoint(IPAddress.Parse("224.0.0.251"), 5353);

        /// <summary>
        /// Browsing asks again this often, so that live services are renewed.
        /// </summary>
        private static readonly TimeSpan QueryInterval = TimeSpan.FromMinutes(1);

        private readonly IPEndPoint endPoint;
        private readonly Dictionary<string, Service> services = new Dictionary<string, Service>();
        private UdpClient client;
        private Timer timer;
        private string protocol;
        private DomainName browsed;

        public event ObjectEvent<IService> ServiceFound;
        public event ObjectEvent<IService> ServiceRemoved;

        /// <summary>
        /// Queries and listens on the given end point, the multicast DNS group when none is given.
        /// </summary>
        public BonjourServiceResolver(IPEndPoint endPoint = null)
        {
            this.endPoint = endPoint ?? MulticastEndPoint;
        }

        /// <summary>
        /// Starts browsing a service type such as "_raop._tcp" in the "local" domain; the events
        /// are raised on the receiving thread.
        /// </summary>
        public void Resolve(string protocol)
        {
            this.protocol = protocol;
            browsed = new DomainName(protocol + ".local");
            client = new UdpClient();
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, endPoint.Port));
            if (endPoint.Address.GetAddressBytes()[0] >= 224)
            {
                client.JoinMulticastGroup(endPoint.Address);
            }
            new Thread(Receive) { IsBackground = true, Name = "mDNS " + protocol }.Start(client);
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
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        /// <summary>
        /// Sends a query with the given questions; nothing when there are none. A send that fails
        /// (closed socket, no route) is left to the next browse.
        /// </summary>
        internal void Query(IList<Question> questions)
        {
            var udp = client;
            if (udp == null || questions.Count == 0)
            {
                return;
            }
            var message = new Message();
            foreach (var question in questions)
            {
                message.Questions.Add(question);
            }
            var bytes = message.GetBytes();
            try
            {
                udp.Send(bytes, bytes.Length, endPoint);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Asks for the instances of the browsed type and drops those that have expired.
        /// </summary>
        private void Browse()
        {
            Query(new[] { new Question(browsed, Dns.Type.PTR) });
            List<Service> expired;
            lock (services)
            {
                expired = services.Values.Where(s => s.IsOutDated).ToList();
            }
            Update(expired);
        }

        private void Receive(object state)
        {
            var udp = (UdpClient)state;
            while (true)
            {
                byte[] data;
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    data = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    // The socket was closed by Dispose.
                    return;
                }
                Message message;
                try
                {
                    message = Message.FromBytes(data);
                }
                catch (Exception)
                {
                    // Not a DNS message we can read: skip it.
                    continue;
                }
                if (message.QR == Qr.Answer)
                {
                    Update(Read(message));
                }
            }
        }

        /// <summary>
        /// Applies the records of an answer to the services and returns the services they touch.
        /// </summary>
        private List<Service> Read(Message message)
        {
            var records = message.Answers.Concat(message.Authorities).Concat(message.Additionals).ToList();
            var touched = new List<Service>();
            lock (services)
            {
                foreach (var ptr in records.Where(r => r.Type == Dns.Type.PTR && Service.Same(r.Name, browsed)))
                {
                    var key = ptr.Target.ToString().ToLowerInvariant();
                    Service service;
                    if (!services.TryGetValue(key, out service))
                    {
                        service = new Service(this, protocol, ptr.Target);
                        services[key] = service;
                    }
                    service.Renew(ptr.Ttl);
                    touched.Add(service);
                }
                foreach (var service in services.Values)
                {
                    foreach (var record in records.Where(r => Service.Same(r.Name, service.FullName)))
                    {
                        if (record.Type == Dns.Type.SRV
                            && !service.Addresses.Any(ep => Service.Same(ep.DomainName, record.Target) && ep.Port == record.Port))
                        {
                            service.AddAddress(new Dns.EndPoint { DomainName = record.Target, Port = record.Port });
                        }
                        else if (record.Type == Dns.Type.TXT)
                        {
                            foreach (var text in record.Texts)
                            {
                                int equals = text.IndexOf('=');
                                service[equals < 0 ? text : text.Substring(0, equals)] = equals < 0 ? string.Empty : text.Substring(equals + 1);
                            }
                        }
                        touched.Add(service);
                    }
                    foreach (var ep in service.Addresses)
                    {
                        foreach (var record in records.Where(r => (r.Type == Dns.Type.A || r.Type == Dns.Type.AAAA)
                            && Service.Same(r.Name, ep.DomainName) && !ep.Addresses.Contains(r.Address)))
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
                        services.Remove(service.FullName.ToString().ToLowerInvariant());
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
    }
}
