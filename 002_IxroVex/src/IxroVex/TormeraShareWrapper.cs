using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelsaTra.Utils;
using ManagedConfig;
using MOPComponent;

namespace IxroVex
{
    /// <summary>
    /// Shares the organizer's music collection with devices through the Anywhere HTTP server. A
    /// shared file id is the track's index in the collection; a transfer is served only once its
    /// id was confirmed (ConfirmTransfer) by the one who announced it.
    /// </summary>
    public class TormeraShareWrapper : ITormeraShareWrapper
    {
        /// <summary>
        /// A device's request may arrive before the announcement of its transfer.
        /// </summary>
        private const int confirmationTimeoutMs = 10000;

        private readonly MusicCollection collection;
        private readonly HashSet<string> confirmedTransfers = new HashSet<string>();
        private AnywhereHTTPServer server;

        public TormeraShareWrapper(MusicCollection collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// Serves on the first configured port that can be bound, when the Anywhere feature is on;
        /// a port of "0" is not set. Returns whether the server runs.
        /// </summary>
        public bool startSharing()
        {
            AnywhereConfig config = AnywhereConfig.Instance;
            if (server == null && config.FeatureEnabled)
            {
                List<string> ports = new[] { config.LocalHTTPServerPort, config.LocalHTTPServerPort1, config.LocalHTTPServerPort2 }.Where(p => p.Length > 1).ToList();
                AnywhereHTTPServer newServer = new AnywhereHTTPServer(ports, this);
                newServer.GetLocalHTTPServer();
                if (newServer.Start())
                {
                    server = newServer;
                }
            }
            return server != null;
        }

        public void stopSharing()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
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

        public bool WaitForTransferConfirmation(string strTransferId)
        {
            if (strTransferId == null)
            {
                return false;
            }
            lock (confirmedTransfers)
            {
                while (!confirmedTransfers.Contains(strTransferId))
                {
                    if (!Monitor.Wait(confirmedTransfers, confirmationTimeoutMs))
                    {
                        return false;
                    }
                }
                return true;
            }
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
