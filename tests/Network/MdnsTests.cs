using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Network.Bonjour;
using Network.ZeroConf;
using Xunit;

namespace VelraTix.Tests.Network
{
    public class MdnsTests
    {
        [Fact]
        public void AirplayAnswerOnLoopbackIsResolvedToNameAndEndPoint()
        {
            Browse((speaker, found, removed) =>
            {
                speaker(Answer(120));
                IService service;
                Assert.True(found.TryTake(out service, 5000));
                Assert.Equal("AABBCC@Living Room", service.Name);
                Assert.Equal("speaker.local", service.HostName.ToString());
                var endPoint = service.Addresses.Single();
                Assert.Equal("speaker.local", endPoint.DomainName.ToString());
                Assert.Equal(IPAddress.Loopback, endPoint.Addresses.Single());
                Assert.Equal(7000, endPoint.Port);
                Assert.Equal("0,1", service["cn"]);
            });
        }

        [Fact]
        public void GoodbyeRemovesTheFoundService()
        {
            Browse((speaker, found, removed) =>
            {
                speaker(Answer(120));
                IService service, gone;
                Assert.True(found.TryTake(out service, 5000));
                speaker(Answer(0));
                Assert.True(removed.TryTake(out gone, 5000));
                Assert.Same(service, gone);
                Assert.Equal(State.Removed, gone.State);
            });
        }

        private delegate void Scenario(System.Action<byte[]> speaker, BlockingCollection<IService> found, BlockingCollection<IService> removed);

        private static void Browse(Scenario scenario)
        {
            int port;
            using (var probe = new UdpClient(0))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var target = new IPEndPoint(IPAddress.Loopback, port);
            var found = new BlockingCollection<IService>();
            var removed = new BlockingCollection<IService>();
            using (var resolver = new BonjourServiceResolver(target))
            using (var speaker = new UdpClient())
            {
                resolver.ServiceFound += found.Add;
                resolver.ServiceRemoved += removed.Add;
                resolver.Resolve("_raop._tcp");
                scenario(bytes => speaker.Send(bytes, bytes.Length, target), found, removed);
            }
        }

        /// <summary>
        /// A response as a speaker sends it: the PTR answer and the SRV, TXT and A records,
        /// with compressed names.
        /// </summary>
        private static byte[] Answer(uint ttl)
        {
            var m = new List<byte> { 0, 0, 0x84, 0, 0, 0, 0, 1, 0, 0, 0, 3 };
            var type = Labels("_raop", "_tcp", "local").Concat(new byte[] { 0 }).ToArray();
            int instance = m.Count + type.Length + 10;
            Record(m, type, 12, ttl, Labels("AABBCC@Living Room").Concat(new byte[] { 0xC0, 12 }));
            int host = m.Count + 2 + 10 + 6;
            Record(m, new byte[] { 0xC0, (byte)instance }, 33, ttl, new byte[] { 0, 0, 0, 0, 0x1B, 0x58 }.Concat(Labels("speaker")).Concat(new byte[] { 0xC0, 23 }));
            Record(m, new byte[] { 0xC0, (byte)instance }, 16, ttl, Labels("cn=0,1", "tp=UDP"));
            Record(m, new byte[] { 0xC0, (byte)host }, 1, ttl, IPAddress.Loopback.GetAddressBytes());
            return m.ToArray();
        }

        private static IEnumerable<byte> Labels(params string[] labels)
        {
            return labels.SelectMany(l => new[] { (byte)l.Length }.Concat(Encoding.UTF8.GetBytes(l))).ToList();
        }

        private static void Record(List<byte> m, byte[] name, int type, uint ttl, IEnumerable<byte> data)
        {
            var rdata = data.ToArray();
            m.AddRange(name);
            m.AddRange(new byte[] { 0, (byte)type, 0x80, 1, (byte)(ttl >> 24), (byte)(ttl >> 16), (byte)(ttl >> 8), (byte)ttl, 0, (byte)rdata.Length });
            m.AddRange(rdata);
        }
    }
}
