// Stand-in for the product's web server (music search part): a search that asks for it (search.dosearch with
// search.searchSources) has the searching client's plugins look for each track it found, one DoSearch event per
// track through the events stand-in; the results the client uploads for that track (same artist and title) become
// the search's result rows (TrackSearchResult in the track's group, its navigationURL the address the plugin found it
// at), pushed to the client as InsertItems of the search resource, and a ResourceTerminated ends the search once every
// plugin is done. A new search of the same resource cancels the plugin searches of the one before (CancelSearch).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public partial class StandInServer
    {
        /// <summary>A track the plugins of a client look for: the session and resource of its search and the track's group row.</summary>
        class PluginSearch { public string session, resource; public int group; public Track track; }

        readonly Dictionary<string, PluginSearch> pluginSearches = new Dictionary<string, PluginSearch>();
        int nextPluginSearch = 1;

        /// <summary>The tracks a search finds, each a group row (with its itemID), and the plugin searches it asks for.</summary>
        JObject SearchTracks(Req q, string by, int limit)
        {
            var found = Search(q, by).Take(limit).ToList();
            var search = (q.Body as JObject)?["search"] as JObject ?? new JObject();
            string resource = (string)search["resource"];
            var plugins = search["searchSources"] as JArray ?? new JArray();
            var groups = found.Select(t => { var o = MediaTrack(t); o["itemID"] = nextItemId++; return o; }).ToList();
            foreach (var old in pluginSearches.Where(s => s.Value.session == q.Session && s.Value.resource == resource).ToList())
            {
                pluginSearches.Remove(old.Key);
                PostToSession(q.Session, J("jData.events.Search.CancelSearch", "functionality", "tracksearch", "searchId", old.Key));
            }
            if ((bool?)search["dosearch"] == true && plugins.Count > 0)
            {
                for (int i = 0; i < found.Count; i++)
                {
                    string id = "ps" + nextPluginSearch++;
                    pluginSearches[id] = new PluginSearch { session = q.Session, resource = resource, group = (int)groups[i]["itemID"], track = found[i] };
                    PostToSession(q.Session, J("jData.events.Search.DoSearch", "functionality", "tracksearch", "searchId", id, "searchString", found[i].title,
                        "plugins", plugins, "maximumSearchDuration", 10, "maximumNumberOfResultPagesToVisit", 1));
                }
            }
            return Set(M + "TrackResultSet", groups);
        }

        /// <summary>
        /// A client's report of a plugin search: results that are its track become rows of the search; a status with
        /// every plugin done ends the plugin search, and the last one of a search ends its resource.
        /// </summary>
        JObject PluginReport(string id, string kind, JObject body)
        {
            PluginSearch s;
            if (body == null || !pluginSearches.TryGetValue(id, out s)) return new JObject();
            if (kind == "results")
            {
                int duration;
                var rows = (body["results"] as JArray ?? new JArray()).OfType<JObject>()
                    .Where(r => Has((string)r["titleName"] ?? string.Empty, s.track.title) && Has((string)r["artistName"] ?? string.Empty, ArtistOf(s.track).name))
                    .Select(r => J(M + "TrackSearchResult", "itemID", nextItemId++, "groupID", s.group, "title", r["titleName"], "av", (bool?)r["isVideo"] == true ? "video" : "audio",
                        "duration", int.TryParse((string)r["duration"], out duration) ? duration : (int?)null, "navigationURL", r["resolvingInformation"]?["url"])).ToList();
                if (rows.Count > 0) PostToSession(s.session, J("jData.events.List.InsertItems", "functionality", "media", "resource", s.resource, "data", A(rows), "predecessorItemID", null));
            }
            else if (kind == "status" && (body["status"] as JObject ?? new JObject()).Properties().All(p => (string)p.Value != "started" && (string)p.Value != "canceling"))
            {
                pluginSearches.Remove(id);
                if (!pluginSearches.Values.Any(x => x.session == s.session && x.resource == s.resource))
                    PostToSession(s.session, J("jData.events.List.ResourceTerminated", "functionality", "media", "resource", s.resource));
            }
            return new JObject();
        }

        void PostToSession(string session, JObject ev)
        {
            List<XmppClient> targets;
            lock (xmppClients) targets = xmppClients.Where(c => c.Session == session).ToList();
            foreach (var c in targets) Post(c, ev);
        }
    }
}
