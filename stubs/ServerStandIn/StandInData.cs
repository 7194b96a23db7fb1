// Stand-in for the product's web servers (data part): the small data set the loopback stand-in ships
// (radio stations, genres, countries, artists with albums and tracks, compilations, podcasts with
// episodes, TV programs) and the JSON the client's jData classes read, tagged with "$type".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public partial class StandInServer
    {
        const string R = "jData.broadcast.radio.", B = "jData.broadcast.", P = "jData.broadcast.podcast.",
            T = "jData.broadcast.tv.", M = "jData.media.", W = "jData.wishlist.";

        class Station { public int id; public string uid, name, genre, country; public int bitrate; public int playing; public string tagArtist, tagTitle; }
        class Artist { public string uid, name, genre; }
        class Album { public string uid, artist, name, year; }
        class Track { public string uid, album, artist, title; public int nr, duration; public double importance; }
        class Compilation { public string uid, name, year, period, genre; public string[] tracks; }
        class Episode { public string uid, name, description, url; public DateTime date; public int minutes; }
        class Show { public int id; public string uid, name, author, language, channel, genre, description; public bool video, tv; public List<Episode> episodes = new List<Episode>(); }

        static readonly string[][] Genres = { new[] { "g1", "Rock" }, new[] { "g2", "Pop" }, new[] { "g3", "Jazz" }, new[] { "g4", "News" } };
        static readonly string[][] Countries = { new[] { "de", "Germany" }, new[] { "uk", "United Kingdom" }, new[] { "us", "United States" } };
        /// <summary>The products of the Buy Now offer: product id, name, price, reduced price, description.</summary>
        static readonly string[][] Products = { new[] { "1", "Tormera One", "59.95", "39.95", "Radio, music, podcasts, TV and video recording in one program." },
            new[] { "11", "Tormera Light", "19.95", "14.95", "Radio and music recording." } };
        readonly List<Station> stations = new List<Station>();
        readonly List<Artist> artists = new List<Artist>();
        readonly List<Album> albums = new List<Album>();
        readonly List<Track> tracks = new List<Track>();
        readonly List<Compilation> compilations = new List<Compilation>();
        readonly List<Show> shows = new List<Show>();
        int nextItemId = 1;

        void BuildData()
        {
            foreach (var s in new[] { "Harbour Rock FM|g1|uk|128", "Riverside Rock|g1|de|192", "Pop Parade|g2|us|128", "Sunny Pop Radio|g2|de|96",
                "Blue Note Lounge|g3|us|256", "Late Night Jazz|g3|uk|128", "City News 24|g4|de|64" })
            {
                var f = s.Split('|');
                stations.Add(new Station { id = nextItemId++, uid = "st" + (stations.Count + 1), name = f[0], genre = f[1], country = f[2], bitrate = int.Parse(f[3]) });
            }
            foreach (var a in new[] { "ar1|The Low Lanterns|g1", "ar2|Mira Vale|g2", "ar3|Quartet Nord|g3", "ar4|Static Harbour|g1" })
            {
                var f = a.Split('|');
                artists.Add(new Artist { uid = f[0], name = f[1], genre = f[2] });
            }
            foreach (var a in new[] { "al1|ar1|Paper Lights|2009|Northbound,Paper Lights,Cold Engine", "al2|ar1|Second Harbour|2012|Tide Line,Signal Fire",
                "al3|ar2|Velvet Summer|2015|Velvet Summer,Call Me Later,Neon Rain", "al4|ar3|Night Changes|2004|Blue Hour,Slow Steps",
                "al5|ar4|Iron Coast|2018|Iron Coast,Broken Radio" })
            {
                var f = a.Split('|');
                albums.Add(new Album { uid = f[0], artist = f[1], name = f[2], year = f[3] });
                int nr = 1;
                foreach (var t in f[4].Split(','))
                {
                    tracks.Add(new Track { uid = "tr" + (tracks.Count + 1), album = f[0], artist = f[1], title = t, nr = nr, duration = 180 + 17 * tracks.Count, importance = 1.0 / nr });
                    nr++;
                }
            }
            compilations.Add(new Compilation { uid = "co1", name = "Best of Rock 2010s", year = "2019", period = "2010s", genre = "g1", tracks = new[] { "tr4", "tr12", "tr1" } });
            compilations.Add(new Compilation { uid = "co2", name = "Pop Hits 2015", year = "2015", period = "2010s", genre = "g2", tracks = new[] { "tr6", "tr8" } });

            AddShow(false, "pc1", "Science Minutes", "Ada Stone", "en", false, "Short talks about science.", "Why the sky is blue|Atoms in five minutes|The speed of light");
            AddShow(false, "pc2", "Kochen mit Klara", "Klara Berg", "de", true, "Cooking videos.", "Brot backen|Suppe fuer den Winter");
            AddShow(false, "pc3", "Market Morning", "Tom Reed", "en", false, "Daily business news.", "Monday markets|Tuesday markets");
            AddShow(true, "pr1", "Evening News", "Channel One", "News", false, "The news of the day.", "News at seven|News at eight");
            AddShow(true, "pr2", "Wild Coasts", "Nature TV", "Documentary", false, "Nature documentary.", "Cliffs|Dunes|Estuaries");
            AddShow(true, "pr3", "Kitchen Duel", "Channel One", "Show", false, "Cooking contest.", "Round one");
        }

        void AddShow(bool tv, string uid, string name, string author, string langOrGenre, bool video, string description, string episodeNames)
        {
            var show = new Show { id = nextItemId++, uid = uid, name = name, author = author, channel = author, video = video, tv = tv, description = description };
            if (tv) show.genre = langOrGenre; else show.language = langOrGenre;
            int n = 0;
            foreach (var e in episodeNames.Split('|'))
            {
                n++;
                show.episodes.Add(new Episode { uid = uid + "e" + n, name = e, description = e + " (" + name + ")", date = new DateTime(2020, 1, 1).AddDays(n * 7 + show.id),
                    minutes = tv ? 15 * n + 10 : 4 * n, url = BaseUrl + "media/" + uid + "e" + n + (video ? ".mp4" : ".mp3") });
            }
            shows.Add(show);
        }

        /// <summary>Builds an object with "$type" first (when a type is given) and the given name/value pairs.</summary>
        static JObject J(string type, params object[] kv)
        {
            var o = new JObject();
            if (type != null) o["$type"] = type;
            for (int i = 0; i < kv.Length; i += 2)
            {
                o[(string)kv[i]] = kv[i + 1] == null ? JValue.CreateNull() : kv[i + 1] as JToken ?? JToken.FromObject(kv[i + 1]);
            }
            return o;
        }

        static JArray A(IEnumerable<JToken> items) { return new JArray(items.ToArray()); }

        string GenreName(string uid) { return Genres.First(g => g[0] == uid)[1]; }

        List<Track> StationPlaylist(Station s) { return tracks.Where(t => artists.First(a => a.uid == t.artist).genre == s.genre).ToList(); }

        /// <summary>The track of its playlist the station plays now (tags a client reported may name another).</summary>
        Track Playing(Station s) { var list = StationPlaylist(s); return list.Count > 0 ? list[s.playing % list.Count] : null; }

        JObject StationItem(Station s)
        {
            var t = Playing(s);
            var playing = s.tagTitle != null
                ? J(R + "TrackTagsPlayingOnStream", "artist", s.tagArtist, "title", s.tagTitle, "age", 0, "preciseAge", true)
                : t == null ? null : J(R + "TrackTagsPlayingOnStream", "artist", ArtistOf(t).name, "artistUID", t.artist, "title", t.title,
                    "coverURL", BaseUrl + "cover/" + t.album, "age", 30, "preciseAge", true);
            return J(R + "StreamListItem", "itemID", s.id, "navigationURL", "station/" + s.uid + "/", "isFavorite", favorites.Contains(s.id) ? 1 : 0,
                "isDragSource", true, "dropTargetForTypes", new JArray(),
                "stream", J(R + "Stream", "stationUID", s.uid, "streamUID", s.uid, "name", s.name, "genre", GenreName(s.genre), "country", s.country,
                    "bitrate", s.bitrate, "format", "mp3", "url", BaseUrl + "stream/" + s.uid, "logo", BaseUrl + "logo/" + s.uid, "flag", BaseUrl + "flag/" + s.country),
                "currentlyPlaying", playing);
        }

        /// <summary>A label; its navigation target type names the jData type of the view it leads to.</summary>
        JObject Label(string type, int id, string text, int count, string nav, string target, params object[] more)
        {
            var o = J(type, "itemID", id, "text", text, "count", count, "navigationURL", nav, "navigationTargetType", target, "logo", null,
                "w", 0, "h", 0, "isPinnable", 1, "isPinned", pinned.Contains(id) ? 1 : 0);
            for (int i = 0; i < more.Length; i += 2) o[(string)more[i]] = JToken.FromObject(more[i + 1]);
            return o;
        }

        Artist ArtistOf(Track t) { return artists.First(a => a.uid == t.artist); }

        JObject MediaArtist(Artist a) { return J(M + "Artist", "artistUID", a.uid, "artist", a.name, "coverUrl", BaseUrl + "cover/" + a.uid, "moreAvailable", false, "tracksNavigationUrl", "genre_all/" + a.uid + "/album_all/tracks"); }

        JObject MediaAlbum(Album a) { return J(M + "Album", "albumUID", a.uid, "name", a.name, "year", a.year, "artist", artists.First(x => x.uid == a.artist).name, "importance", 1.0, "coverUrl", BaseUrl + "cover/" + a.uid, "tracksNavigationUrl", "genre_all/" + a.artist + "/" + a.uid + "/tracks"); }

        JObject MediaTrack(Track t) { return J(M + "Track", "trackUID", t.uid, "title", t.title, "artist", ArtistOf(t).name, "artistUID", t.artist, "trackNr", t.nr.ToString(), "duration", t.duration, "importance", t.importance, "coverURL", BaseUrl + "cover/" + t.album, "moreAvailable", false); }

        JObject MediaCompilation(Compilation c) { return J(M + "Compilation", "compilationUID", c.uid, "compilation", c.name, "year", c.year, "coverUrl", BaseUrl + "cover/" + c.uid, "tracksNavigationUrl", c.genre + "/" + c.period + "/" + c.uid + "/tracks"); }

        JObject PodcastEpisode(Show p, Episode e)
        {
            return J(P + "PodcastEpisode", "episodeUID", e.uid, "episodeName", e.name, "episodeDescription", e.description, "displayPubDate", e.date.ToString("yyyy-MM-dd"),
                "duration", e.minutes * 60, "url", e.url, "mediaType", p.video ? "video" : "audio");
        }

        JObject PodcastObject(Show p)
        {
            return J(P + "Podcast", "podcastUID", p.uid, "podcastName", p.name, "author", p.author, "language", p.language, "podcastDescription", p.description,
                "episodeCount", p.episodes.Count, "logo", BaseUrl + "logo/" + p.uid, "video", p.video);
        }

        JObject PodcastItem(Show p)
        {
            return J(P + "PodcastListItem", "itemID", p.id, "navigationURL", "podcast/" + p.uid + "/", "isFavorite", favorites.Contains(p.id) ? 1 : 0,
                "isSubscribed", subscribed.Contains(p.id) ? 1 : 0, "isDragSource", true, "podcast", PodcastObject(p), "latestEpisode", PodcastEpisode(p, p.episodes.Last()));
        }

        JObject ProgramEpisode(Show p, Episode e)
        {
            return J(T + "ProgramEpisode", "programEpisodeUID", e.uid, "episodeName", e.name, "description", e.description, "displayDate", e.date.ToString("yyyy-MM-dd HH:mm"),
                "time", e.date.ToString("o"), "durationMins", e.minutes, "thumbnailUrl", BaseUrl + "thumb/" + e.uid);
        }

        JObject ProgramItem(Show p)
        {
            return J(T + "ProgramListItem", "itemID", p.id, "navigationURL", "program/" + p.uid + "/", "isFavorite", favorites.Contains(p.id) ? 1 : 0, "isDragSource", true,
                "program", J(T + "Program", "programUID", p.uid, "programName", p.name, "channelName", p.channel, "genre", p.genre, "episodeCount", p.episodes.Count),
                "latestEpisode", ProgramEpisode(p, p.episodes.Last()));
        }

        JObject EpisodeDownload(Show p, Episode e)
        {
            return p.tv ? J(T + "EpisodeDownload", "url", e.url, "viewport", "0,0,640,360")
                : J(P + "EpisodeDownload", "url", e.url, "mediaType", p.video ? "video" : "audio", "episodeName", e.name, "episodeUID", e.uid, "podcastUID", p.uid,
                    "podcastName", p.name, "web", BaseUrl + "web/" + p.uid, "episodeDescription", e.description, "logo", BaseUrl + "logo/" + p.uid);
        }

        // ---- broadcast views (radio, podcast, TV), navigation history per resource ----
        JObject Broadcast(Req q, List<string> p)
        {
            string res = q.P("resource") ?? "radio";
            Show show;
            switch (p[0])
            {
                case "broadcastepisode":
                    if (p[1] == "subscribedepisodes")
                        return J(P + "SubscribedEpisodes", "episodes", A(shows.Where(s => !s.tv && subscribed.Contains(s.id)).SelectMany(s => s.episodes.AsEnumerable().Reverse().Select(e => EpisodeDownload(s, e)))));
                    show = shows.FirstOrDefault(s => s.episodes.Any(e => e.uid == p[1])) ?? throw new Fail(404, 404, "episode unknown");
                    return EpisodeDownload(show, show.episodes.First(e => e.uid == p[1]));
                case "broadcaststream": return Stream(q, p[1], p[2]);
                case "staticinfo":
                    var web = J(null, "twitterWidgetUrl", BaseUrl + "web/twitter/" + p.Last(), "facebookWidgetUrl", BaseUrl + "web/facebook/" + p.Last());
                    var st = stations.FirstOrDefault(s => s.uid == p.Last());
                    if (st != null) return J(R + "StreamExtended", "stationUID", st.uid, "name", st.name, "webContent", web);
                    var ar = artists.FirstOrDefault(a => a.uid == p.Last()) ?? throw new Fail(404, 404, "object unknown");
                    return J(M + "ArtistExtended", "artistUID", ar.uid, "artist", ar.name, "webContent", web);
                case "usermedia":
                    if (!uploads.ContainsKey(p[2])) uploads[p[2]] = new List<JObject>();
                    uploads[p[2]].AddRange(((q.Body as JObject)?["insTracks"] as JArray ?? new JArray()).OfType<JObject>());
                    return null;
                case "broadcastdisplay":
                    if (p[1] == "favor" || p[1] == "unfavor")
                    {
                        string shown;
                        if (!displayed.TryGetValue(res, out shown)) throw new Fail(400, 25, "Nothing is displayed in " + res);
                        Favor(new[] { IdOf(shown) }, p[1] == "favor", q.P("subscribe"));
                        return null;
                    }
                    displayed[res] = p[1];
                    return ItemFor(p[1]);
                case "draganddrop":
                    var body = q.Body as JObject ?? new JObject();
                    var target = body["dropTargetList"] ?? body["dropTargetItem"];
                    string tres = target != null ? (string)target["resource"] : res;
                    Favor(((body["dragSourceItems"] as JArray) ?? new JArray()).Select(x => (int)x["itemId"]), true, null);
                    return Render(tres, Current(tres));
            }
            if (p.Count > 2 && p[1] == "radio" && (p[2] == "favlists" || p[2] == "addstation")) return RadioLists(q, p);
            if (p.Count > 2 && p[1] == "common")
            {
                switch (p[2])
                {
                    case "back":
                        var h = History(res);
                        if (h.Count > 1) h.RemoveAt(h.Count - 1);
                        return Render(res, Current(res));
                    case "update_state":
                        if (q.P("new_state") == "play" || q.P("new_state") == "record" || q.P("new_state") == "play_and_record")
                        {
                            recent.Remove(p[3]);
                            recent.Insert(0, p[3]);
                            displayed["CurrentPlayingItem"] = p[3];
                        }
                        return null;
                    case "favor": case "unfavor": Favor(Ids(q), p[2] == "favor", q.P("subscribe")); return Render(res, Current(res));
                    case "blacklist": foreach (var id in Ids(q)) blacklist.Add(id); revision++; return Render(res, Current(res));
                    case "unblacklist": foreach (var id in Ids(q)) blacklist.Remove(id); revision++; return Render(res, Current(res));
                    case "pin": case "unpin":
                        int pid;
                        if (p.Count > 3 && int.TryParse(p[3], out pid)) { if (p[2] == "pin") pinned.Add(pid); else pinned.Remove(pid); revision++; }
                        return Render(res, Current(res));
                    case "next": case "previous":
                        string uid;
                        if (!displayed.TryGetValue(res, out uid) && !displayed.TryGetValue("CurrentPlayingItem", out uid)) throw new Fail(400, 25, "Nothing is playing in " + res);
                        var s = stations.FirstOrDefault(x => x.uid == uid) ?? throw new Fail(400, 26, "Only stations have a next track");
                        int n = StationPlaylist(s).Count;
                        s.playing = (s.playing + (p[2] == "next" ? 1 : n - 1)) % Math.Max(n, 1);
                        s.tagArtist = s.tagTitle = null;
                        return StationItem(s);
                    case "spawnView": history[res] = new List<string>(History(q.P("spawnOriginResource") ?? res)); return null;
                }
            }
            if (p.Count == 2 && (p[1] == "pause" || p[1] == "resume")) { if (p[1] == "pause") paused.Add(res); else paused.Remove(res); return null; }
            string url = "/" + string.Join("/", p) + "/" + q.RawQuery;
            // A refresh shows the current view again with the filters it sends now.
            if (p.Contains("refresh")) return Render(res, Current(res).Split('?')[0] + q.RawQuery);
            var hist = History(res);
            if (hist.Count == 0 || hist[hist.Count - 1] != url) hist.Add(url);
            return Render(res, url);
        }

        /// <summary>Named favorite lists (new, rename, activate, delete; the last one stays) and stations added by hand to the active list.</summary>
        JObject RadioLists(Req q, List<string> p)
        {
            string name = q.P("name") ?? string.Empty;
            if (p[2] == "addstation")
            {
                var s = new Station { id = nextItemId++, uid = "st" + (stations.Count + 1), name = name.Length > 0 ? name : q.P("url") ?? "Station",
                    genre = Genres.Where(g => g[1] == q.P("genre")).Select(g => g[0]).FirstOrDefault() ?? Genres[0][0],
                    country = Countries.Any(c => c[0] == q.P("country")) ? q.P("country") : Countries[0][0], bitrate = 128 };
                stations.Add(s);
                favorites.Add(s.id);
                revision++;
                return J(null, "streamUID", s.uid);
            }
            string call = p.Count > 3 ? p[3] : string.Empty;
            if (call == "new" ? favLists.ContainsKey(name) || name.Length == 0 : !favLists.ContainsKey(name)) throw new Fail(400, 110, "Favorite list \"" + name + "\" " + (call == "new" ? "exists" : "not found"));
            switch (call)
            {
                case "new": favLists[name] = new HashSet<int>(); break;
                case "activate": activeFavList = name; break;
                case "rename":
                    string to = q.P("newName") ?? string.Empty;
                    if (to.Length == 0 || favLists.ContainsKey(to)) throw new Fail(400, 110, "Favorite list \"" + to + "\" exists");
                    favLists[to] = favLists[name];
                    favLists.Remove(name);
                    if (activeFavList == name) activeFavList = to;
                    break;
                case "delete":
                    if (favLists.Count == 1) throw new Fail(400, 110, "The last favorite list stays");
                    favLists.Remove(name);
                    if (activeFavList == name) activeFavList = favLists.Keys.First();
                    break;
                default: throw new Fail(404, 404, "unknown favorite list call");
            }
            revision++;
            return Render("radio", "/broadcast/radio/browse/HomeView/favorites/");
        }

        List<string> History(string res) { List<string> h; if (!history.TryGetValue(res, out h)) history[res] = h = new List<string>(); return h; }

        string Current(string res)
        {
            var h = History(res);
            if (h.Count > 0) return h[h.Count - 1];
            return res.StartsWith("tv") ? "/broadcast/tv/browse/HomeView/" : res.StartsWith("podcast") ? "/broadcast/podcast/browse/HomeView/" : "/broadcast/radio/browse/HomeView/";
        }

        static IEnumerable<int> Ids(Req q) { return (q.P("items") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(); }

        int IdOf(string uid)
        {
            var s = stations.FirstOrDefault(x => x.uid == uid);
            var sh = shows.FirstOrDefault(x => x.uid == uid || x.episodes.Any(e => e.uid == uid));
            return s != null ? s.id : sh != null ? sh.id : throw new Fail(400, 26, "Unknown item " + uid);
        }

        JObject ItemFor(string uid)
        {
            int id = IdOf(uid);
            var s = stations.FirstOrDefault(x => x.id == id);
            if (s != null) return StationItem(s);
            var sh = shows.First(x => x.id == id);
            return sh.tv ? ProgramItem(sh) : PodcastItem(sh);
        }

        void Favor(IEnumerable<int> ids, bool on, string subscribe)
        {
            foreach (var id in ids)
            {
                if (!stations.Any(s => s.id == id) && !shows.Any(s => s.id == id)) throw new Fail(400, 26, "Unknown item " + id);
                if (on) favorites.Add(id); else { favorites.Remove(id); subscribed.Remove(id); }
                if (subscribe == "1") subscribed.Add(id); else if (subscribe == "0") subscribed.Remove(id);
            }
            revision++;
        }

        JObject Stream(Req q, string uid, string call)
        {
            var s = stations.FirstOrDefault(x => x.uid == uid) ?? throw new Fail(404, 404, "stream unknown");
            if (call == "mirrors") return StreamData(s);
            if (call == "tagschanged")
            {
                var tags = Encoding.UTF8.GetString(Convert.FromBase64String(q.P("tagstring") ?? string.Empty));
                var m = Regex.Match(tags, @"StreamTitle='(.*?)( - (.*?))?';");
                if (m.Success) { s.tagArtist = m.Groups[3].Success ? m.Groups[1].Value : null; s.tagTitle = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[1].Value; }
            }
            return null;
        }

        /// <summary>What a client needs to record the station: its mirrors.</summary>
        JObject StreamData(Station s)
        {
            return J("jData.broadcaststream.radio.ExtendedStreambase", "streamUID", s.uid, "mirrors", new JArray(BaseUrl + "stream/" + s.uid, BaseUrl + "stream/" + s.uid + "?mirror=2"));
        }

        JObject Render(string res, string url)
        {
            var parts = url.Split('?');
            var segs = parts[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var qs = HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : string.Empty);
            string query = qs["query"] != null && (qs["query"].Contains("%") || qs["query"].Contains("+")) ? HttpUtility.UrlDecode(qs["query"]) : qs["query"];
            string key = null, val = null;
            for (int i = 0; i < segs.Count; i++)
                if (new[] { "genre", "country", "station", "podcast", "program", "favorites", "blacklist", "recent", "SearchView" }.Contains(segs[i]) && (i > 1 || segs[i] != "podcast"))
                {
                    key = segs[i];
                    val = i + 1 < segs.Count ? segs[i + 1] : null;
                }
            string kind = segs.Count > 1 ? segs[1] : "radio", basePath = "/broadcast/" + kind + "/browse/HomeView/";
            var head = J(null, "basePath", basePath, "resource", res, "revision", revision, "isBackEnabled", History(res).Count > 1, "isHome", key == null,
                "isPinned", null, "breadcrumbs", new JArray(Label(B + "Label", 999, "Home", 0, "../", kind == "tv" ? T + "BrowseListView" : kind == "podcast" ? B + "BrowseListView" : R + "HomeListView")), "query", query, "data_dropTargetForTypes", new JArray("station", "podcast", "program"));
            JObject view;
            if (kind == "tv") view = TvView(segs, key, val, qs, query, head);
            else if (kind == "podcast") view = PodcastView(segs, key, val, qs, query, head);
            else view = RadioView(key, val, query, head);
            foreach (var kv in head) if (view[kv.Key] == null) view[kv.Key] = kv.Value;
            return view;
        }

        JObject RadioView(string key, string val, string query, JObject head)
        {
            string type = R + "BrowseListView";
            IEnumerable<Station> list = stations.Where(s => !blacklist.Contains(s.id));
            switch (key)
            {
                case null:
                    var home = Genres.Select((g, i) => Label(B + "Genre", 1000 + i, g[1], list.Count(s => s.genre == g[0]), "genre/" + g[0] + "/", R + "BrowseListView", "genreUID", g[0]))
                        .Concat(Countries.Select((c, i) => Label(B + "Country", 1100 + i, c[1], list.Count(s => s.country == c[0]), "country/" + c[0] + "/", R + "BrowseListView", "countryCode", c[0])))
                        .Concat(favLists.Select((f, i) => Label(B + "FavList", 1210 + i, f.Key, f.Value.Count(id => stations.Any(s => s.id == id)), "favorites/", R + "FavoriteListView", "favListUID", f.Key)))
                        .Concat(new[] {
                            Label(B + "Label", 1201, "Recently played", recent.Count, "recent/", R + "BrowseListView"), Label(B + "Label", 1202, "Banned", blacklist.Count, "blacklist/", R + "BlackListView") })
                        .Concat(stations.Where(s => pinned.Contains(s.id)).Select(s => Label(B + "PinnedItem", s.id, s.name, 1, "station/" + s.uid + "/", R + "SingleStationView")));
                    return J(R + "HomeListView", "data", A(home), "allStationsCount", stations.Count, "filteredStationsCount", list.Count(), "leftSideItems", GenreButtons());
                case "station":
                    var st = stations.FirstOrDefault(s => s.uid == val) ?? throw new Fail(404, 404, "station unknown");
                    return J(R + "SingleStationView", "stationDetails", StationItem(st), "isPinned", pinned.Contains(st.id) ? 1 : 0, "allStationsCount", stations.Count, "filteredStationsCount", 1);
                case "genre": list = list.Where(s => s.genre == val); head["Genre"] = GenreName(val); head["leftSideMode"] = "genre"; head["leftSideSelectedItems"] = new JArray(1000 + Array.FindIndex(Genres, g => g[0] == val)); break;
                case "country": list = list.Where(s => s.country == val); head["leftSideMode"] = "country"; head["leftSideSelectedItems"] = new JArray(1100 + Array.FindIndex(Countries, c => c[0] == val)); break;
                case "favorites": type = R + "FavoriteListView"; list = list.Where(s => favorites.Contains(s.id)); head["favListName"] = activeFavList; break;
                case "blacklist": type = R + "BlackListView"; list = stations.Where(s => blacklist.Contains(s.id)); break;
                case "recent": list = recent.Select(u => stations.First(s => s.uid == u)).Where(s => !blacklist.Contains(s.id)); break;
                case "SearchView":
                    type = R + "SearchListView";
                    list = list.Where(s => Has(s.name, query) || Has(GenreName(s.genre), query) || Has(Countries.First(c => c[0] == s.country)[1], query)
                        || StationPlaylist(s).Any(t => Has(ArtistOf(t).name, query)));
                    break;
            }
            var items = list.ToList();
            return J(type, "data", A(items.Select(StationItem)), "allStationsCount", stations.Count, "filteredStationsCount", items.Count, "activeFavList", activeFavList,
                "isDeleteFavListEnabled", false, "suitableForMassripping", items.Count > 1, "massrippingTitle", "Record all",
                // A list of several stations can be recorded as a whole: the address of that recording is the list's own.
                "massrippingNavigationURL", items.Count > 1 ? key + "/" + (val == null ? string.Empty : val + "/") : null,
                "recordingStationsNavigationURL", null, "leftSideItems", GenreButtons());
        }

        /// <summary>The genres on the left side of every radio view, Home included.</summary>
        JArray GenreButtons() { return A(Genres.Select((g, i) => Label(B + "Genre", 1000 + i, g[1], 0, "genre/" + g[0] + "/", R + "BrowseListView", "genreUID", g[0]))); }

        JObject PodcastView(List<string> segs, string key, string val, System.Collections.Specialized.NameValueCollection qs, string query, JObject head)
        {
            if (segs.Contains("PodcastEpisodeList") || key == "podcast")
            {
                var sh = shows.FirstOrDefault(s => !s.tv && s.uid == (val ?? qs["podcastUID"])) ?? throw new Fail(404, 404, "podcast unknown");
                if (key == "podcast") return J(P + "SinglePodcastView", "data", PodcastItem(sh));
                return J(P + "EpisodeListView", "data", A(sh.episodes.AsEnumerable().Reverse().Select((e, i) =>
                    J(P + "EpisodeDetailListItem", "itemID", sh.id * 100 + i, "navigationURL", "podcast/" + sh.uid + "/" + e.uid + "/", "episode", PodcastEpisode(sh, e)))));
            }
            string media = qs["mediaType"] ?? "all";
            var list = shows.Where(s => !s.tv && (media == "all" || (media == "video") == s.video)
                && (key != "SearchView" || Has(s.name, query) || Has(s.author, query) || Has(s.description, query))
                && (key != "favorites" || favorites.Contains(s.id)));
            return J(B + "BrowseListView", "data", A(list.Select(PodcastItem)));
        }

        JObject TvView(List<string> segs, string key, string val, System.Collections.Specialized.NameValueCollection qs, string query, JObject head)
        {
            var tv = shows.Where(s => s.tv).ToList();
            if (segs.Contains("ProgramEpisodeList") || key == "program")
            {
                var sh = tv.FirstOrDefault(s => s.uid == (val ?? qs["programUID"])) ?? throw new Fail(404, 404, "program unknown");
                if (key == "program") return J(T + "SingleProgramView", "data", ProgramItem(sh));
                return J(T + "EpisodeListView", "data", A(sh.episodes.Select((e, i) =>
                    J(T + "EpisodeDetailListItem", "itemID", sh.id * 100 + i, "navigationURL", "program/" + sh.uid + "/" + e.uid + "/", "episode", ProgramEpisode(sh, e)))));
            }
            string mode = qs["leftSideMode"] ?? "channelName";
            Func<Show, IEnumerable<string>> keys = s => mode == "genreName" ? new[] { s.genre } : mode == "date" ? s.episodes.Select(e => e.date.ToString("yyyy-MM-dd")) : new[] { s.channel };
            var leftKeys = tv.SelectMany(keys).Distinct().OrderBy(x => x).ToList();
            // The client sends the item ids of the ticked entries of the filter column (1300 + the entry's place).
            var sel = (qs["leftSideItems"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => { int id; return int.TryParse(x, out id) ? id - 1300 : -1; }).Where(i => i >= 0 && i < leftKeys.Count).Select(i => leftKeys[i]).ToList();
            int minDuration;
            int.TryParse(qs["minDuration"], out minDuration);
            var list = tv.Where(s => (sel.Count == 0 || keys(s).Any(sel.Contains)) && s.episodes.Any(e => e.minutes >= minDuration)
                && (key != "SearchView" || Has(s.name, query) || Has(s.description, query)));
            list = qs["orderBy"] == "NAME" ? list.OrderBy(s => s.name) : qs["orderBy"] == "DATE" ? list.OrderByDescending(s => s.episodes.Max(e => e.date)) : list.OrderBy(s => s.id);
            string labelType = mode == "genreName" ? T + "Genre" : mode == "date" ? T + "Date" : T + "Channel";
            var left = leftKeys.Select((k, i) => Label(labelType, 1300 + i, k, tv.Count(s => keys(s).Contains(k)), null, T + "BrowseListView"));
            return J(T + "BrowseListView", "data", A(list.Select(ProgramItem)), "leftSideMode", mode, "leftSideItems", A(left),
                "leftSideSelectedItems", new JArray(sel.Select(k => 1300 + leftKeys.IndexOf(k))));
        }

        // ---- music television: one video channel per music genre in the asked country (else the first) ----
        JObject MusicTelevision(Req q)
        {
            string country = Countries.Any(c => c[0] == q.P("country")) ? q.P("country") : Countries[0][0];
            var music = Genres.Where(g => g[0] != "g4").ToList();
            return J(null, "country", country, "cdnIdentifier", "{cdn}", "cdnBaseURL", BaseUrl + "logo",
                "countries", new JObject(Countries.Select(c => new JProperty(c[0], c[1]))), "genres", new JObject(music.Select(g => new JProperty(g[0], g[1]))),
                "channels", A(music.Select((g, i) => J(null, "name", g[1] + " TV " + country.ToUpper(), "genre", g[0], "countryCode", country,
                    "url", BaseUrl + "mtv/" + country + "/" + g[0], "rating", 3.0 + i, "description", g[1] + " videos", "logoURL", "{cdn}/mtv/" + g[0] + ".png",
                    "channelSource", 1, "needsScroll", false, "xOffset", 0, "yOffset", 0, "xVideoSize", 640, "yVideoSize", 360, "xMinTotalSize", 640, "yMinTotalSize", 360))));
        }
    }
}
