/*
 * Resolves an AirPlay (_raop._tcp) service over multicast DNS on the loopback interface only. A
 * Makaretu MulticastService with ServiceDiscovery advertises a profile with one TXT property.
 * BonjourServiceResolver's ServiceFound events feed a BlockingCollection, which the test thread
 * waits on for up to 5 s. The resolved service's name, host labels, address, port and TXT value
 * are compared with the profile.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Makaretu.Dns;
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
            // Both sides multicast on the loopback interface only; a second MulticastService
            // advertises the speaker and answers the resolver's PTR query.
            System.Func<System.Collections.Generic.IEnumerable<NetworkInterface>, System.Collections.Generic.IEnumerable<NetworkInterface>> loopback =
                nics => NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            // Carries the found service from the resolver's event thread to the test thread.
            var found = new BlockingCollection<IService>();
            // With IPv6 off, only the IPv4 loopback address is used.
            using (var speaker = new MulticastService(loopback) { UseIpv6 = false })
            using (var discovery = new ServiceDiscovery(speaker))
            using (var resolver = new BonjourServiceResolver(loopback))
            {
                var profile = new ServiceProfile("AABBCC@Living Room", "_raop._tcp", 7000, new[] { IPAddress.Loopback });
                profile.AddProperty("cn", "0,1");
                // The profile is advertised before Start, so the service can answer from its first
                // query.
                discovery.Advertise(profile);
                speaker.Start();
                // Subscribed before Resolve so an early answer is not missed.
                resolver.ServiceFound += found.Add;
                resolver.Resolve("_raop._tcp");

                IService service;
                Assert.True(found.TryTake(out service, 5000));
                Assert.Equal("AABBCC@Living Room", service.Name);
                var endPoint = service.Addresses.Single();
                // The endpoint's domain name is expected to equal the advertised host name's
                // labels.
                Assert.Equal(profile.HostName.Labels, endPoint.DomainName);
                Assert.Equal(IPAddress.Loopback, endPoint.Addresses.Single());
                Assert.Equal(7000, endPoint.Port);
                Assert.Equal("0,1", service["cn"]);
            }
        }
    }
}
