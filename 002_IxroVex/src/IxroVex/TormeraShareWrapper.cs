using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BelsaTra.Utils;
using ManagedConfig;
using MOPComponent;

namespace IxroVex
{
    /// <summary>
    /// Shares the organizer's music collection with devices through the Anywhere HTTP server. A
    /// shared file id is the track's index in the collection; a transfer is served only once its
    /// id was confirmed (ConfirmTransfer): the distribution server confirms the transfers devices
    /// announced to it.
    /// </summary>
    public class TormeraShareWrapper : ITormeraShareWrapper, ManagedInterfaces.IAnywhereInfoChangedNotifier
    {
        /// <summary>
        /// A device's request may arrive before the announcement of its transfer.
        /// </summary>
        private const int confirmationTimeoutMs = 10000;
        /// <summary>
        /// How often the distribution server is asked again while a request waits.
        /// </summary>
        private const int askIntervalMs = 500;

        private readonly MusicCollection collection;
        private readonly HashSet<string> confirmedTransfers = new HashSet<string>();
        private AnywhereHTTPServer server;

        public TormeraShareWrapper(MusicCollection collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// Serves on the first configured port that can be bound, when the Anywhere feature is on;
        /// a port of "0" is any free port. Returns whether the server runs.
        /// </summary>
        public bool startSharing()
        {
            AnywhereConfig config = AnywhereConfig.Instance;
            if (server == null && config.FeatureEnabled)
            {
                List<string> ports = new[] { config.LocalHTTPServerPort, config.LocalHTTPServerPort1, config.LocalHTTPServerPort2 }.Select(p => p == "0" ? freePort() : p).Where(p => p.Length > 1).ToList();
                AnywhereHTTPServer newServer = new AnywhereHTTPServer(ports, this);
                string url = newServer.GetLocalHTTPServer();
                if (newServer.Start())
                {
                    server = newServer;
                    ServerUrl = url;
                }
            }
            return server != null;
        }

        /// <summary>
        /// Where the running server is reached (empty while none runs).
        /// </summary>
        public string ServerUrl { get; private set; } = string.Empty;

        private static string freePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Any, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port.ToString();
        }

        public void stopSharing()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
                ServerUrl = string.Empty;
            }
        }

        /// <summary>
        /// The account's Anywhere data changed: sharing follows the settings again.
        /// </summary>
        public void anywhereInfoChanged()
        {
            if (AnywhereConfig.Instance.FeatureEnabled)
            {
                startSharing();
            }
            else
            {
                stopSharing();
            }
        }

        /// <summary>
        /// Lets the transfer with this id be served (once).
        /// </summary>
        public void ConfirmTransfer(string strTransferId)
        {
            lock (confirmedTransfers)
            {
                confirmedTransfers.Add(strTransferId);
                Monitor.PulseAll(confirmedTransfers);
            }
        }

        /// <summary>
        /// Returns null for an id that names no track.
        /// </summary>
        public string GetFilePath(int iFileId)
        {
            List<MoTrack> tracks = collection.getTracks();
            return (iFileId >= 0 && iFileId < tracks.Count) ? tracks[iFileId].FilePath : null;
        }

        public void RegisterFileTransfer(string strShareId, bool add)
        {
            Logger.Instance().WriteLog(LogLevels.debug, string.Format("Anywhere transfer for share {0} {1}", strShareId, add ? "started" : "ended"));
        }

        /// <summary>
        /// Asks the distribution server until it confirms the transfer or the time is up.
        /// </summary>
        public bool WaitForTransferConfirmation(string strTransferId)
        {
            if (strTransferId == null)
            {
                return false;
            }
            Stopwatch waited = Stopwatch.StartNew();
            while (!askDistributionServer(strTransferId))
            {
                lock (confirmedTransfers)
                {
                    long left = confirmationTimeoutMs - waited.ElapsedMilliseconds;
                    if (confirmedTransfers.Contains(strTransferId))
                    {
                        return true;
                    }
                    if (left <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(confirmedTransfers, (int)Math.Min(left, askIntervalMs));
                }
            }
            return true;
        }

        /// <summary>
        /// The distribution server answers "true" (once) for a transfer a device announced to it;
        /// that transfer is confirmed.
        /// </summary>
        private bool askDistributionServer(string strTransferId)
        {
            try
            {
                UriBuilder url = new UriBuilder(AnywhereConfig.Instance.DistributionServerURL) { Query = "connectionid=" + Uri.EscapeDataString(strTransferId) };
                using (WebClient web = new WebClient())
                {
                    if (web.DownloadString(url.Uri) == "true")
                    {
                        ConfirmTransfer(strTransferId);
                        return true;
                    }
                }
            }
            catch (Exception e) when (e is WebException || e is UriFormatException)
            {
                Logger.Instance().WriteLog(LogLevels.warning, "Anywhere: the distribution server was not reached: " + e.Message);
            }
            return false;
        }

        public bool RemoveTransferConfirmation(string strTransferId)
        {
            lock (confirmedTransfers)
            {
                return strTransferId != null && confirmedTransfers.Remove(strTransferId);
            }
        }
    }
}
