// Stand-in for the product's web servers (wish hunting part): while a client fulfils a wishlist, the
// server tells each of its events connections which stations play a wished track now (StartListen, with
// the stream's recording data) and which of those no longer do (StopListen).
using System.Collections.Generic;
using System.Linq;

namespace ServerStandIn
{
    public partial class StandInServer
    {
        /// <summary>The stations each events connection was last told to record.</summary>
        readonly Dictionary<XmppClient, HashSet<string>> hunted = new Dictionary<XmppClient, HashSet<string>>();

        /// <summary>
        /// Runs after every request (under the state lock): for each connection, the stations playing a track
        /// wished on a list its client fulfils, against what the connection was told before.
        /// </summary>
        void HuntWishes()
        {
            List<XmppClient> clients;
            lock (xmppClients) clients = xmppClients.ToList();
            foreach (var gone in hunted.Keys.Except(clients).ToList()) hunted.Remove(gone);
            foreach (var c in clients)
            {
                string machine = sessions.ContainsKey(c.Session) ? (string)sessions[c.Session]["machine"] : null;
                var wished = new HashSet<string>(fulfilment.Where(f => f.Key.EndsWith("/" + machine) && (string)f.Value["state"] == "pending")
                    .SelectMany(f => wishes[f.Key.Substring(0, f.Key.IndexOf('/'))]));
                var now = new HashSet<string>(stations.Where(s => !blacklist.Contains(s.id) && Wished(s, wished)).Select(s => s.uid));
                HashSet<string> before;
                if (!hunted.TryGetValue(c, out before)) before = new HashSet<string>();
                foreach (var s in stations.Where(s => now.Contains(s.uid) && !before.Contains(s.uid)))
                    Post(c, J("jData.events.broadcaststream.StartListen", "functionality", "broadcaststream", "resource", null, "stream", StreamData(s)));
                foreach (var uid in before.Where(uid => !now.Contains(uid)))
                    Post(c, J("jData.events.broadcaststream.StopListen", "functionality", "broadcaststream", "resource", null, "streamUID", uid));
                hunted[c] = now;
            }
        }

        /// <summary>Whether the station plays a wished track: the track itself, its artist, its album or a compilation holding it is wished.</summary>
        bool Wished(Station s, HashSet<string> wished)
        {
            var t = s.tagTitle != null ? tracks.FirstOrDefault(x => x.title == s.tagTitle && ArtistOf(x).name == s.tagArtist) : Playing(s);
            return t != null && (wished.Contains(t.uid) || wished.Contains(t.artist) || wished.Contains(t.album)
                || compilations.Any(co => wished.Contains(co.uid) && co.tracks.Contains(t.uid)));
        }
    }
}
