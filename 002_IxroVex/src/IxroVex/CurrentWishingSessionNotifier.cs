/*
 * Static fan-out of wishing-session events: listeners register in one shared list, and each notify
 * method calls the matching callback on every registered listener with the session id.
 */
using System.Collections.Generic;

namespace IxroVex
{
    public class CurrentWishingSessionNotifier
    {
        private static List<IWishingSessionListener> listeners = new List<IWishingSessionListener>();

        public static void registerListener(IWishingSessionListener listener)
        {
            lock (listeners)
                listeners.Add(listener);
        }
        public static void unRegisterListener(IWishingSessionListener listener)
        {
            lock (listeners)
                listeners.Remove(listener);
        }

        public static void wishHuntingStopped(int sessionId)
        {
            // Callbacks run while the list is locked, so registering or unregistering from another
            // thread waits until this dispatch has reached every listener.
            lock (listeners)
            {
                foreach (IWishingSessionListener l in listeners)
                    l.onWishHuntingStopped(sessionId);
            }
        }
        public static void autoLoadStopped(int sessionId)
        {
            lock (listeners)
            {
                foreach (IWishingSessionListener l in listeners)
                    l.onAutoloadStopped(sessionId);
            }
        }

        public static void downloadedKB(int sessionId, int kb)
        {
            lock (listeners)
            {
                // The kb value is passed on unchanged with the session id.
                foreach (IWishingSessionListener l in listeners)
                    l.onDownloadedKB(sessionId, kb);
            }
        }
    }
}
