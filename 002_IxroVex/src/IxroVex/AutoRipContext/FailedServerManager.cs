/*
 * Remembers which stream ids failed and when they last failed, so callers can skip them for five
 * minutes. AddFailedServer records an entry or refreshes it, IsServerFailed reports it and drops
 * entries that have expired as it reads them, and ClearFaliedServerList forgets them all. Each
 * method locks serverList, so they can be called from different threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroVex.AutoRipContext
{
    public class FailedServerManager
    {
        protected class FailedServer
        {
            public string streamUID;
            public DateTime failedTime;

            public FailedServer(string streamUid)
            {
                this.streamUID = streamUid;
                this.failedTime = DateTime.Now;
            }
        }

        protected static TimeSpan TIMEOUT = new TimeSpan(0, 5, 0); // 5 minutes
        protected List<FailedServer> serverList;

        public FailedServerManager()
        {
            this.serverList = new List<FailedServer>();
        }

        public void AddFailedServer(string stremUid)
        {
            // Adding the same id again keeps a single entry and restarts its five-minute window.
            lock (serverList)
            {
                FailedServer failedServer = this.serverList.FirstOrDefault(item => item.streamUID == stremUid);
                if (failedServer == null)
                    this.serverList.Add(new FailedServer(stremUid));
                else
                    failedServer.failedTime = DateTime.Now;
            }
        }

        public void ClearFaliedServerList()
        {
            lock (serverList)
            {
                serverList.Clear();
            }
        }

        public bool IsServerFailed(string streamUid)
        {
            lock (serverList)
            {
                FailedServer failedServer = this.serverList.FirstOrDefault(item => item.streamUID == streamUid);
                if (failedServer == null) return false;

                TimeSpan delta = (DateTime.Now - failedServer.failedTime);

                // Expiry uses a strict greater-than. Failed at 10:00:00 and asked at 10:05:00
                // still gives true; asked at 10:05:01, the entry is removed and false is returned.
                if (delta.TotalSeconds > TIMEOUT.TotalSeconds)
                {
                    this.serverList.Remove(failedServer);
                    return false;
                }
                else
                {
                    return true;
                }
             }        
        }


    }
}
