/*
 * Checks that an AirPlay receiver picked by name is sent data once an item plays, and that picking
 * this computer again keeps the buffers local. A loopback TcpListener is the speaker's endpoint,
 * registered with the shared AirplayDataModel as a _raop._tcp service. FilePlayer drives real
 * playback of a file of zero bytes, and its BufferReady hands each buffer to AirplayBusinessLogic.
 * The order matters: the service is added, playback starts, the device is chosen and the item is
 * set, and only then does the listener wait for the connection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GlobalPlayer;
using IxroVex;
using Network.Bonjour;
using SolneTor;
using DomainName = Network.Dns.DomainName;
using EndPoint = Network.Dns.EndPoint;
using Xunit;

namespace VelraTix.Tests.Network
{
    public class AirplayTests
    {
        /// <summary>
        /// Exposes LiveItemPlayer's start and stop so the test can play a file without the player
        /// bar.
        /// </summary>
        private class FilePlayer : LiveItemPlayer
        {
            public bool Start(PlayableItem item) { return startActualPlayer(null, item); }
            public void Stop() { stopActualPlayer(); }
        }

        /// <summary>
        /// The player bar's picker lists AirplayDataModel's device names (this computer first) and calls
        /// useAirplayDevice with the one chosen (then hands it the playing item); the player's buffers go to AirPlay
        /// as GlobalPlayerComponent sets it up.
        /// </summary>
        [Fact]
        public void ReceiverChosenInThePlayerBarGetsThePlayingItem()
        {
            // Port 0 lets the system pick a free port, which the endpoint below reads back from
            // LocalEndpoint.
            TcpListener receiver = new TcpListener(IPAddress.Loopback, 0);
            receiver.Start();
            string track = Path.Combine(Path.GetTempPath(), "airplay-" + Guid.NewGuid() + ".pcm");
            // Two seconds' worth of zero bytes, sized from the decoder's BytesPerSecond.
            File.WriteAllBytes(track, new byte[MediaEngine.MediaDecoder.BytesPerSecond * 2]);
            FilePlayer player = new FilePlayer { BufferReady = buffer => AirplayBusinessLogic.Instance.processBuffer(buffer) };
            try
            {
                Service speaker = new Service(null, "_raop._tcp", new Makaretu.Dns.DomainName("Kitchen._raop._tcp.local"));
                EndPoint endPoint = new EndPoint { DomainName = new DomainName(new[] { "kitchen", "local" }), Port = (ushort)((IPEndPoint)receiver.LocalEndpoint).Port };
                endPoint.Addresses.Add(IPAddress.Loopback);
                speaker.AddAddress(endPoint);
                // Fails unless addService raises PropertyChanged for AirplayDeviceNames.
                Assert.PropertyChanged(AirplayDataModel.Instance, "AirplayDeviceNames", () => AirplayDataModel.Instance.addService(speaker));
                // The empty first name is this computer, ahead of the added speaker.
                Assert.Equal(new[] { string.Empty, "kitchen" }, AirplayDataModel.Instance.AirplayDeviceNames);

                PlayableItem item = new PlayableItem { SourceURL = track };
                Assert.True(player.Start(item));
                Assert.True(AirplayBusinessLogic.Instance.useAirplayDevice("kitchen"));
                AirplayBusinessLogic.Instance.setCurrentPlayingItem(item);
                // AcceptTcpClient blocks with no timeout until the chosen receiver connects.
                using (TcpClient received = receiver.AcceptTcpClient())
                {
                    // Makes the Read below throw after 5 s instead of hanging if nothing is sent.
                    received.ReceiveTimeout = 5000;
                    Assert.True(received.GetStream().Read(new byte[4096], 0, 4096) > 0);
                }

                // This computer, the picker's first entry (the empty name), drops the receiver: the buffers stay with
                // the player.
                Assert.True(AirplayBusinessLogic.Instance.useAirplayDevice(AirplayDataModel.Instance.AirplayDeviceNames[0]));
                // False here means the buffer was not passed on to any receiver.
                Assert.False(AirplayBusinessLogic.Instance.processBuffer(new byte[16]));
            }
            finally
            {
                player.Stop();
                receiver.Stop();
                File.Delete(track);
            }
        }
    }
}
