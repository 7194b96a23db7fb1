using System.Linq;
using System.Net;
using System.Net.Sockets;
using IxroVex;
using Network.Bonjour;
using DomainName = Network.Dns.DomainName;
using EndPoint = Network.Dns.EndPoint;
using Xunit;

namespace VelraTix.Tests.Network
{
    public class AirplayTests
    {
        [Fact]
        public void ChosenSpeakerReceivesThePlayersBuffers()
        {
            TcpListener receiver = new TcpListener(IPAddress.Loopback, 0);
            receiver.Start();
            try
            {
                Service speaker = new Service(null, "_raop._tcp", new Makaretu.Dns.DomainName("Kitchen._raop._tcp.local"));
                EndPoint endPoint = new EndPoint { DomainName = new DomainName(new[] { "kitchen", "local" }), Port = (ushort)((IPEndPoint)receiver.LocalEndpoint).Port };
                endPoint.Addresses.Add(IPAddress.Loopback);
                speaker.AddAddress(endPoint);
                AirplayDataModel.Instance.addService(speaker);
                Assert.Contains("kitchen", AirplayDataModel.Instance.AirplayDeviceNames);

                byte[] pcm = Enumerable.Range(0, 4096).Select(i => (byte)i).ToArray();
                Assert.False(AirplayBusinessLogic.Instance.processBuffer(pcm));
                Assert.True(AirplayBusinessLogic.Instance.useAirplayDevice("kitchen"));
                using (TcpClient received = receiver.AcceptTcpClient())
                {
                    Assert.True(AirplayBusinessLogic.Instance.processBuffer(pcm));
                    byte[] got = new byte[pcm.Length];
                    received.ReceiveTimeout = 5000;
                    for (int read = 0; read < got.Length; )
                    {
                        read += received.GetStream().Read(got, read, got.Length - read);
                    }
                    Assert.Equal(pcm, got);
                }

                // An empty name drops the speaker: the buffers stay with the player.
                Assert.True(AirplayBusinessLogic.Instance.useAirplayDevice(""));
                Assert.False(AirplayBusinessLogic.Instance.processBuffer(pcm));
            }
            finally
            {
                receiver.Stop();
            }
        }
    }
}
