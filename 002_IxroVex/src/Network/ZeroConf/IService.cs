/*
 * A ZeroConf service record: protocol, name, host name, endpoint addresses and string key/value
 * properties reached through the indexer, with a State and Publish, Stop, Merge and Resolve
 * operations. Ttl and renewal come from IExpirable.
 */
using System.Collections.Generic;

namespace Network.ZeroConf
{
    public interface IService : IExpirable
    {
        string Protocol { get; set; }

        string Name { get; set; }

        Network.Dns.DomainName HostName { get; set; }

        IList<Network.Dns.EndPoint> Addresses { get; }
        void AddAddress(Network.Dns.EndPoint ep);

        string this[string key] { get; set; }

        IEnumerable<KeyValuePair<string, string>> Properties { get; }

        State State { get; }

        void Publish();

        void Stop();

        void Merge(IService service);
        void Resolve();
    }


    public enum State
    {
        Added,
        Removed,
        Updated,
        UpToDate
    }
}
