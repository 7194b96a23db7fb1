// Stands in for the AirPlay speaker client (RAOP: RTSP with encrypted ALAC over RTP), which no
// package registry serves. This plain stand-in connects over TCP to the speaker's host and port,
// writes the PCM buffers as they come and counts what it sent.
using System;
using System.Diagnostics;
using System.Net.Sockets;

namespace IxroVex
{
    public class RAOPClient
    {
        private readonly string host;
        private readonly int port;
        private readonly Stopwatch sinceLastBuffer = new Stopwatch();
        private TcpClient tcp;
        private bool connecting;

        public RAOPClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// Volume last set, 0 to 100.
        /// </summary>
        public int VolumePercent { get; private set; }

        public long BuffersSent { get; private set; }

        public long BytesSent { get; private set; }

        /// <summary>
        /// The item last said to be playing (a GlobalPlayer.PlayableItem).
        /// </summary>
        public object CurrentPlayingItem { get; private set; }

        public bool Connect()
        {
            connecting = true;
            try
            {
                tcp = new TcpClient(host, port);
                sinceLastBuffer.Restart();
                return true;
            }
            catch (SocketException)
            {
                tcp = null;
                return false;
            }
            finally
            {
                connecting = false;
            }
        }

        public void Disconnect()
        {
            if (tcp != null)
            {
                tcp.Close();
                tcp = null;
            }
            sinceLastBuffer.Reset();
        }

        public bool IsConnected()
        {
            var client = tcp;
            return client != null && client.Connected;
        }

        public bool IsConnecting()
        {
            return connecting;
        }

        public void setVolumePercent(int percent)
        {
            VolumePercent = percent;
        }

        public void processBuffer(byte[] pcm)
        {
            var client = tcp;
            if (client == null)
            {
                return;
            }
            try
            {
                client.GetStream().Write(pcm, 0, pcm.Length);
                BuffersSent++;
                BytesSent += pcm.Length;
                sinceLastBuffer.Restart();
            }
            catch (Exception e) when (e is System.IO.IOException || e is InvalidOperationException)
            {
                // The connection dropped: IsConnected now says false and the caller reconnects.
                Disconnect();
            }
        }

        /// <summary>
        /// Milliseconds since the last buffer was sent (or since connecting).
        /// </summary>
        public long getPauseTime()
        {
            return sinceLastBuffer.ElapsedMilliseconds;
        }

        /// <summary>
        /// Buffers are written as they come, so no queue is held to clear.
        /// </summary>
        public void clearBufferQueue()
        {
        }

        public void setCurrentPlayingItem(object item)
        {
            CurrentPlayingItem = item;
        }
    }
}
