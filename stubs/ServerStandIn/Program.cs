// Stand-in for the product's web servers on loopback: the API server behind TormeraServerBaseAPI
// (sessions, discovery, users, media, broadcast, wishlist, episodes, streams, static info, user media),
// the capture-backend update (/CaptureBackend/MetaWebExInterface.dll),
// the Buy Now offer of the Dialog API (/buynow), the captcha picture (/captcha.png),
// the Dialog API server, the usage-events (UDE) server, the cloud-sync storage (a change is pushed to the
// user's sessions as a "userdata" ChangedCollection event) and the licence check
// (which always refuses). Run alone: `mono ServerStandIn.exe PORT [USER PASSWORD]`; tests use
// StandInServer.Start(port)/Stop(). Answers are computed from its own data and the state requests change;
// wishlist changes are pushed as list events through the XMPP events stand-in (EventsServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono ServerStandIn.exe PORT [USER PASSWORD]");
                return 2;
            }
            var server = new StandInServer();
            server.Start(port, args.Length > 2 ? args[1] : null, args.Length > 2 ? args[2] : null);
            Console.WriteLine("Server stand-in listening on " + server.BaseUrl);
            server.StartEvents(port + 1);
            Console.WriteLine("XMPP events stand-in listening on 127.0.0.1:" + (port + 1));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>Loopback HTTP server answering the client's API requests from its own data and state.</summary>
    public partial class StandInServer
    {
        class Fail : Exception
        {
            public int Status, Number;
            public Fail(int status, int number, string description) : base(description) { Status = status; Number = number; }
        }

        class Req
        {
            public string Method, Session;
            public List<string> Path;
            public System.Collections.Specialized.NameValueCollection Query, Form;
            public JToken Body;
            public string Raw, RawQuery;
            public string P(string name)
            {
                var v = Query[name] ?? (Form != null ? Form[name] : null);
                if (v == null && Body is JObject && Body[name] != null && Body[name].Type != JTokenType.Null) v = Body[name].Type == JTokenType.String ? (string)Body[name] : Body[name].ToString();
                return v;
            }
            /// <summary>Text values some callers encode before the query encodes them again.</summary>
            public string Text(string name) { var v = P(name); return v != null && (v.Contains("%") || v.Contains("+")) ? HttpUtility.UrlDecode(v) : v; }
        }

        static readonly HashSet<string> Roots = new HashSet<string> { "session", "user", "discovery", "media", "broadcast", "broadcastdisplay", "broadcastepisode",
            "broadcaststream", "draganddrop", "staticinfo", "usermedia", "wishlist", "license", "licence", "activation", "musictelevision" };

        HttpListener listener;
        readonly object sync = new object();
        readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        readonly Dictionary<string, JObject> sessions = new Dictionary<string, JObject>();
        readonly Dictionary<string, string> captchas = new Dictionary<string, string>();
        readonly Dictionary<string, HashSet<int>> favLists = new Dictionary<string, HashSet<int>> { { "Favorites", new HashSet<int>() } };
        string activeFavList = "Favorites";
        /// <summary>The active favorite list, which favor/unfavor change.</summary>
        HashSet<int> favorites { get { return favLists[activeFavList]; } }
        readonly HashSet<int> subscribed = new HashSet<int>(), blacklist = new HashSet<int>(), pinned = new HashSet<int>();
        readonly List<string> recent = new List<string>();
        readonly Dictionary<string, List<string>> history = new Dictionary<string, List<string>>();
        readonly Dictionary<string, string> displayed = new Dictionary<string, string>();
        readonly HashSet<string> paused = new HashSet<string>();
        readonly Dictionary<string, List<JObject>> uploads = new Dictionary<string, List<JObject>>();
        readonly List<JObject> wishlists = new List<JObject>();
        readonly Dictionary<string, List<string>> wishes = new Dictionary<string, List<string>>();
        /// <summary>Server ids of the wishes, per "list/wish uid".</summary>
        readonly Dictionary<string, int> wishIds = new Dictionary<string, int>();
        /// <summary>Every change of the wishlists is announced as an event at this revision, so no list ever needs a full refresh.</summary>
        const int WishRevision = 1;
        readonly Dictionary<string, JObject> fulfilment = new Dictionary<string, JObject>();
        readonly Dictionary<string, Dictionary<string, JObject>> storage = new Dictionary<string, Dictionary<string, JObject>>();
        readonly Dictionary<string, string> udeSessions = new Dictionary<string, string>();
        int revision = 1;

        /// <summary>Reports of searches the server asked a client to run, one line each: "searchId results|status body".</summary>
        public List<string> SearchReports { get; } = new List<string>();
        /// <summary>Usage events received, one line each: "ude-session command body".</summary>
        public List<string> UsageEvents { get; } = new List<string>();
        public string BaseUrl { get; private set; }

        /// <summary>Starts listening on 127.0.0.1:port; sign-in accepts only the given account (none: anonymous only).</summary>
        public void Start(int port, string user = null, string password = null)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            if (user != null) accounts[user] = password ?? string.Empty;
            BuildData();
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener != null && listener.IsListening)
                {
                    try { var ctx = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Serve(ctx)); }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Close();
        }

        void Serve(HttpListenerContext ctx)
        {
            if (Regex.IsMatch(ctx.Request.Url.AbsolutePath, @"^/media/[^/]+\.mp[34]$")) { ServeEpisode(ctx, Path.GetFileNameWithoutExtension(ctx.Request.Url.AbsolutePath)); return; }
            if (ctx.Request.Url.AbsolutePath.StartsWith("/stream/")) { ServeStream(ctx, ctx.Request.Url.AbsolutePath.Substring(8)); return; }
            if (ctx.Request.Url.AbsolutePath.StartsWith("/CaptureBackend/")) { ServeUpdate(ctx, Path.GetFileName(ctx.Request.Url.AbsolutePath)); return; }
            if (ctx.Request.Url.AbsolutePath == "/captcha.png") { ServeCaptcha(ctx, ctx.Request.QueryString["text"]); return; }
            if (ctx.Request.Url.AbsolutePath == "/buynow") { Send(ctx, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(BuyNowXml())); return; }
            int status = 200;
            string reply;
            try
            {
                var req = Parse(ctx.Request);
                lock (sync)
                {
                    reply = Route(req);
                    HuntWishes();
                }
            }
            catch (Fail f)
            {
                status = f.Status;
                reply = J(null, "error", J(null, "number", f.Number, "description", f.Message, "exceededLimit", null, "exceedingValue", null)).ToString();
            }
            catch (Exception ex)
            {
                status = 500;
                reply = J(null, "error", J(null, "number", -1, "description", ex.Message)).ToString();
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A station's endless audio stream: silent MP3 frames (128 kbit/s, 44.1 kHz) at about real
        /// time, with ICY headers, until the client hangs up.
        /// </summary>
        void ServeStream(HttpListenerContext ctx, string uid)
        {
            Station s;
            lock (sync) s = stations.FirstOrDefault(x => x.uid == uid);
            var res = ctx.Response;
            try
            {
                if (s == null) { res.StatusCode = 404; return; }
                res.ContentType = "audio/mpeg";
                res.Headers["icy-name"] = s.name;
                res.Headers["icy-br"] = s.bitrate.ToString();
                res.SendChunked = true;
                var frames = SilentFrames(10);
                while (listener != null)
                {
                    res.OutputStream.Write(frames, 0, frames.Length);
                    res.OutputStream.Flush();
                    Thread.Sleep(260);
                }
            }
            catch (Exception) { }
            finally { try { res.Close(); } catch (Exception) { } }
        }

        /// <summary>Silent MP3 frames (128 kbit/s, 44.1 kHz, 417 bytes each).</summary>
        static byte[] SilentFrames(int count)
        {
            var frames = new byte[417 * count];
            for (int i = 0; i < frames.Length; i += 417) { frames[i] = 0xFF; frames[i + 1] = 0xFB; frames[i + 2] = 0x90; frames[i + 3] = 0x64; }
            return frames;
        }

        /// <summary>
        /// A podcast or TV episode's file (the url its EpisodeDownload names), or a catalogue track's audio
        /// (what the catalogue search plugin plays): a few seconds of silent MP3 frames, of known length.
        /// </summary>
        void ServeEpisode(HttpListenerContext ctx, string uid)
        {
            bool known;
            lock (sync) known = shows.Any(s => s.episodes.Any(e => e.uid == uid)) || tracks.Any(t => t.uid == uid);
            Send(ctx, "audio/mpeg", known ? SilentFrames(200) : null);
        }

        /// <summary>
        /// The capture-backend update: the backend's interface assembly, the MetaWebExInterface.dll next to the stand-in.
        /// </summary>
        void ServeUpdate(HttpListenerContext ctx, string name)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            var res = ctx.Response;
            try
            {
                if (name != "MetaWebExInterface.dll" || !File.Exists(file)) { res.StatusCode = 404; return; }
                var bytes = File.ReadAllBytes(file);
                res.ContentType = "application/octet-stream";
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception) { }
            finally { try { res.Close(); } catch (Exception) { } }
        }

        /// <summary>
        /// The picture of a captcha the server handed out: its text drawn in black on white, with a few grey lines across.
        /// </summary>
        void ServeCaptcha(HttpListenerContext ctx, string text)
        {
            bool pending;
            lock (sync) pending = text != null && captchas.ContainsValue(text);
            if (!pending) { Send(ctx, "image/png", null); return; }
            using (var bitmap = new System.Drawing.Bitmap(160, 50))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 24, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel))
            using (var png = new MemoryStream())
            {
                var random = new Random();
                g.Clear(System.Drawing.Color.White);
                for (int i = 0; i < 5; i++) g.DrawLine(System.Drawing.Pens.Gray, random.Next(160), random.Next(50), random.Next(160), random.Next(50));
                g.DrawString(text, font, System.Drawing.Brushes.Black, 12, 10);
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                Send(ctx, "image/png", png.ToArray());
            }
        }

        /// <summary>Answers with the bytes, or 404 without them.</summary>
        static void Send(HttpListenerContext ctx, string contentType, byte[] bytes)
        {
            var res = ctx.Response;
            try
            {
                if (bytes == null) { res.StatusCode = 404; return; }
                res.ContentType = contentType;
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception) { }
            finally { try { res.Close(); } catch (Exception) { } }
        }

        Req Parse(HttpListenerRequest r)
        {
            var req = new Req { Method = r.HttpMethod, RawQuery = r.Url.Query, Query = r.QueryString, Path = r.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(HttpUtility.UrlDecode).ToList() };
            using (var sr = new StreamReader(r.InputStream, Encoding.UTF8)) req.Raw = sr.ReadToEnd();
            var t = req.Raw.TrimStart();
            if (t.StartsWith("{") || t.StartsWith("[")) req.Body = JToken.Parse(t);
            else if (t.Length > 0) req.Form = HttpUtility.ParseQueryString(t);
            return req;
        }

        string Route(Req q)
        {
            var p = q.Path;
            if (p.Count > 2 && p[0] == "ude") return Ude(q, p[2], string.Join("/", p.Skip(3)));
            if (p.Count > 1 && p[0] == "ShareHub") return Distribution(q);
            int st = p.IndexOf("storage");
            if (st > 0 && p.Count > st + 1) return Sync(q, p[st - 1], p[st + 1], p.Count > st + 2 ? p[st + 2] : null);
            if (p.Count > 0 && Regex.IsMatch(p[0], @"^\d+(\.\d+)*$")) p.RemoveAt(0);
            if (p.Count > 2 && p[1] == "dialog") return Dialog(q, p[0], p[2]);
            if (p.Count > 0 && !Roots.Contains(p[0])) { q.Session = p[0]; p.RemoveAt(0); }
            if (p.Count == 0) throw new Fail(404, 404, "no resource");
            switch (p[0])
            {
                case "discovery": return J(null, "server", new JArray(BaseUrl.Substring(7).TrimEnd('/'))).ToString();
                case "session": return Session(q, p[1]);
                case "user":
                    // Facebook tokens cannot be checked here: linking always fails as an invalid token (400:5); no link means disconnect succeeds.
                    if (p.Count > 2 && p[1] == "facebook") { if (p[2] == "disconnect") return string.Empty; throw new Fail(400, 5, "The Facebook token is not valid"); }
                    return User(q, p[1]);
                case "media": return Media(q, p.Skip(3).ToList()).ToString();
                case "wishlist": return Wishlist(q, p.Skip(1).ToList());
                case "musictelevision": return MusicTelevision(q).ToString();
                // Every licence and activation request is refused here with 403, whatever it
                // carries, unlike a real licence server, which accepts a valid licence.
                case "license": case "licence": case "activation": throw new Fail(403, 403, "licence not valid");
                default: var o = Broadcast(q, p); return o == null ? string.Empty : o.ToString();
            }
        }

        // ---- sessions and users ----
        string Session(Req q, string call)
        {
            switch (call)
            {
                case "new":
                    string user = q.P("username") ?? string.Empty;
                    if (user.Length > 0 && user != q.P("user_uuid") && (!accounts.ContainsKey(user) || accounts[user] != (q.P("password") ?? string.Empty))) throw new Fail(401, 7, "authentication failed");
                    if (string.IsNullOrEmpty(q.P("user_uuid")) && string.IsNullOrEmpty(q.P("machine_uuid"))) throw new Fail(400, 11, "neither user_uuid nor machine_uuid is set");
                    if (q.P("keep_data") == "True" || q.P("keep_data") == "true") sessions.Remove(q.P("old_session_id") ?? string.Empty);
                    string sid = Guid.NewGuid().ToString("N");
                    sessions[sid] = J(null, "username", user.Length > 0 ? user : q.P("user_uuid"), "machine", q.P("machine_uuid") ?? q.P("user_uuid"), "skin", q.Body is JObject ? q.Body["skin"] : null);
                    return J(null, "session_id", sid, "authtoken", Guid.NewGuid().ToString("N"), "timeout", 600,
                        "jid", (user.Length > 0 ? user : "anon-" + sid.Substring(0, 8)) + "@127.0.0.1/" + sid.Substring(0, 8), "facebook", null,
                        "licenses", new JArray(), "ellemex", J(null, "token", sid.Substring(8))).ToString();
                case "ping":
                    if (q.Session == null || !sessions.ContainsKey(q.Session)) throw new Fail(401, 1, "session unknown");
                    return string.Empty;
                case "delete": if (q.Session != null) sessions.Remove(q.Session); return string.Empty;
                case "update": case "setcapability": case "reportpingstats":
                    JObject s;
                    if (q.Session != null && sessions.TryGetValue(q.Session, out s))
                    {
                        if (q.Body is JObject) foreach (var kv in (JObject)q.Body) s[kv.Key] = kv.Value;
                        foreach (string k in q.Query) s[k] = q.Query[k];
                    }
                    return string.Empty;
            }
            throw new Fail(404, 404, "unknown session call");
        }

        string User(Req q, string call)
        {
            if (call == "captcha")
            {
                string id = Guid.NewGuid().ToString("N").Substring(0, 10), text = id.Substring(0, 5);
                captchas[id] = text;
                return J(null, "captcha_challenge", id, "captcha_url", BaseUrl + "captcha.png?text=" + text).ToString();
            }
            string user = q.P("username"), pass = q.P("password"), mail = q.P("email"), ch = q.P("captcha_challenge"), sol = q.P("captcha_solution");
            if (string.IsNullOrEmpty(user)) throw new Fail(400, 10, "username required");
            if (string.IsNullOrEmpty(pass)) throw new Fail(400, 11, "password required");
            if (string.IsNullOrEmpty(mail)) throw new Fail(400, 12, "email required");
            if (string.IsNullOrEmpty(ch)) throw new Fail(400, 13, "captcha challenge required");
            if (string.IsNullOrEmpty(sol)) throw new Fail(400, 14, "captcha solution required");
            string word;
            if (!captchas.TryGetValue(ch, out word) || word != sol) throw new Fail(400, 20, "captcha solution not valid");
            captchas.Remove(ch);
            if (accounts.ContainsKey(user)) throw new Fail(400, 15, "username already exists");
            if (!Regex.IsMatch(user, @"^[A-Za-z0-9_.-]{3,32}$")) throw new Fail(400, 16, "username not valid");
            if (pass.Length < 6) throw new Fail(400, 17, "password too weak");
            if (!Regex.IsMatch(mail, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) throw new Fail(400, 18, "email not valid");
            if (accounts.ContainsKey("mail:" + mail)) throw new Fail(400, 19, "email already used");
            accounts[user] = pass;
            accounts["mail:" + mail] = user;
            return string.Empty;
        }

        // ---- media search ----
        static bool Has(string text, string part) { return !string.IsNullOrEmpty(part) && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0; }

        static int Limit(Req q, int def) { int l; return int.TryParse(q.P("limit"), out l) && l > 0 ? l : def; }

        static JObject Set(string type, IEnumerable<JObject> items) { return J(type, "data", A(items)); }

        JObject Media(Req q, List<string> p)
        {
            string last = p.Count > 0 ? p[p.Count - 1] : string.Empty;
            int limit = Limit(q, 50);
            Func<Artist, bool> byName = a => Has(a.name, q.Text("artistname")) || string.IsNullOrEmpty(q.Text("artistname"));
            if (p.Count == 2 && p[0] == "search") return SearchTracks(q, p[1], limit);
            if (p.Count == 3 && p[0] == "search") { lock (SearchReports) SearchReports.Add(p[1] + " " + p[2] + " " + q.Raw); return PluginReport(p[1], p[2], q.Body as JObject); }
            switch (p.Count == 1 ? last : p.Count == 0 ? string.Empty : "*" + last)
            {
                case "proposalsbyname":
                    string n = q.Text("name") ?? string.Empty;
                    return J(M + "SearchProposalResults",
                        "artists", A(q.P("artists") == "True" ? artists.Where(a => Has(a.name, n)).Take(limit).Select(MediaArtist) : new JObject[0]),
                        "tracks", A(q.P("tracks") == "True" || q.P("tracksForAnyArtist") == "True" ? tracks.Where(t => Has(t.title, n) || Has(ArtistOf(t).name, n)).Take(limit).Select(MediaTrack) : new JObject[0]),
                        "compilations", A(q.P("compilations") == "True" ? compilations.Where(c => Has(c.name, n)).Take(limit).Select(MediaCompilation) : new JObject[0]),
                        "stations", A(q.P("stations") == "True" ? stations.Where(s => Has(s.name, n)).Take(limit).Select(StationItem) : new JObject[0]));
                case "artistsbyname": return Set(M + "ArtistResultSet", artists.Where(a => Has(a.name, q.Text("name"))).Take(limit).Select(MediaArtist));
                case "albumsbynames":
                    return Set(M + "AlbumResultSet", albums.Where(a => byName(artists.First(x => x.uid == a.artist))
                        && (Has(a.name, q.Text("albumname")) || tracks.Any(t => t.album == a.uid && Has(t.title, q.Text("trackname"))))).Take(limit).Select(MediaAlbum));
                case "tracksbynames": return Set(M + "TrackResultSet", tracks.Where(t => byName(ArtistOf(t)) && Has(t.title, q.Text("trackname"))).Take(limit).Select(MediaTrack));
                case "genres": return Set(M + "GenreResultSet", Genres.Where(g => g[0] != "g4").Select(g => J(M + "Genre", "genreUID", g[0], "genre", g[1], "text", g[1])));
                case "ismusic":
                    var hit = tracks.FirstOrDefault(t => Has(q.Text("fullName") ?? string.Empty, t.title));
                    return hit == null ? null : J(M + "TrackTags", "artist", ArtistOf(hit).name, "artistUID", hit.artist, "title", hit.title, "trackUID", hit.uid, "duration", hit.duration);
                case "usecollection": case "close": return null;
                case "startartists":
                    var names = ((q.Body as JObject)?["collection"] as JArray ?? new JArray()).Select(x => (string)x).ToList();
                    var genres = artists.Where(a => names.Any(x => Has(a.name, x))).Select(a => a.genre).ToList();
                    return Set(M + "ArtistResultSet", artists.Where(a => genres.Contains(a.genre) && !names.Any(x => Has(a.name, x))).Take(limit).Select(MediaArtist));
                case "*albums": return Set(M + "AlbumResultSet", albums.Where(a => a.artist == p[p.Count - 2]).Select(MediaAlbum));
                case "*artists": return Set(M + "ArtistResultSet", artists.Where(a => p[0] == "genre_all" || a.genre == p[0]).Take(limit).Select(MediaArtist));
                case "*similar":
                    var me = artists.FirstOrDefault(a => a.uid == p[0]) ?? throw new Fail(404, 404, "artist unknown");
                    return Set(M + "ArtistResultSet", artists.Where(a => a != me).OrderBy(a => a.genre == me.genre ? 0 : 1).Take(limit).Select(MediaArtist));
                case "*similarcompilations":
                case "*compilations":
                case "*charts":
                    string genre = last == "compilations" ? p[0] : GenreOf(p[0]);
                    return Set(M + "CompilationResultSet", compilations.Where(c => genre == null || genre == "genre_all" || c.genre == genre).Take(limit).Select(MediaCompilation));
                case "*similartracks":
                    string g2 = GenreOf(p[0]);
                    return Set(M + "TrackResultSet", tracks.Where(t => t.uid != p[0] && t.artist != p[0] && ArtistOf(t).genre == g2).Take(limit).Select(MediaTrack));
                case "*tracks": return Set(M + "TrackResultSet", TracksFor(p.Take(p.Count - 1).ToList(), q).Take(limit).Select(MediaTrack));
            }
            throw new Fail(404, 404, "unknown media resource");
        }

        /// <summary>Tracks a music search finds: by artist (and album), track, genre, similar to a compilation, station or compilation; filter.text narrows them.</summary>
        IEnumerable<Track> Search(Req q, string by)
        {
            var body = q.Body as JObject ?? new JObject();
            Func<string, string> v = n => (string)body[n];
            IEnumerable<Track> res;
            switch (by)
            {
                case "artist": res = tracks.Where(t => t.artist == v("artistUID") && (v("albumUID") == null || t.album == v("albumUID"))); break;
                case "track": res = tracks.Where(t => t.uid == v("trackUID") && (v("artistUID") == null || t.artist == v("artistUID"))); break;
                case "genre": res = tracks.Where(t => ArtistOf(t).genre == v("genreUID")); break;
                case "similar":
                    string g = compilations.Where(c => c.uid == v("uid")).Select(c => c.genre).FirstOrDefault() ?? GenreOf(v("uid"));
                    res = tracks.Where(t => ArtistOf(t).genre == g && t.uid != v("uid"));
                    break;
                case "station": res = StationPlaylist(stations.FirstOrDefault(s => s.uid == v("stationUID")) ?? throw new Fail(404, 404, "station unknown")); break;
                case "compilation": res = (compilations.FirstOrDefault(c => c.uid == v("compilationUID")) ?? throw new Fail(404, 404, "compilation unknown")).tracks.Select(u => tracks.First(t => t.uid == u)); break;
                default: throw new Fail(404, 404, "unknown search");
            }
            string text = (string)body.SelectToken("search.filter.text");
            return string.IsNullOrEmpty(text) ? res : res.Where(t => Has(t.title, text) || Has(ArtistOf(t).name, text));
        }

        string GenreOf(string uid)
        {
            var a = artists.FirstOrDefault(x => x.uid == uid) ?? artists.FirstOrDefault(x => tracks.Any(t => t.uid == uid && t.artist == x.uid));
            return a != null ? a.genre : Genres.Any(g => g[0] == uid) ? uid : null;
        }

        IEnumerable<Track> TracksFor(List<string> p, Req q)
        {
            IEnumerable<Track> res = tracks;
            foreach (var s in p)
            {
                var c = compilations.FirstOrDefault(x => x.uid == s);
                var st = stations.FirstOrDefault(x => x.uid == s);
                if (c != null) res = c.tracks.Select(u => tracks.First(t => t.uid == u));
                else if (st != null) res = StationPlaylist(st);
                else if (albums.Any(a => a.uid == s)) res = res.Where(t => t.album == s);
                else if (artists.Any(a => a.uid == s)) res = res.Where(t => t.artist == s);
                else if (Genres.Any(g => g[0] == s)) res = res.Where(t => ArtistOf(t).genre == s);
                else if (s.StartsWith("year_") && s != "year_all") res = res.Where(t => albums.First(a => a.uid == t.album).year == s.Substring(5));
            }
            return q.P("order") == "recent" ? res.OrderByDescending(t => albums.First(a => a.uid == t.album).year) : res;
        }

        // ---- wishlists ----
        List<string[]> Clients()
        {
            var list = sessions.Values.Select(s => (string)s["machine"]).Where(m => m != null).Distinct().Select(m => new[] { m, m }).ToList();
            return list.Count > 0 ? list : new List<string[]> { new[] { "this-client", "this-client" } };
        }

        JObject Client(string wl, string client, string self)
        {
            JObject f;
            fulfilment.TryGetValue(wl + "/" + client, out f);
            return J(W + "ClientForDisplay", "clientUID", client, "name", client, "self", client == self, "fulfillmentJob", f != null ? f["job"] : null,
                "fulfillmentState", f == null ? null : J(W + "FulfillmentState", "state", f["state"], "lastFulfillmentStart", f["time"], "numFulfilledInJob", 0,
                    "numCurrentlyRecordingInJob", 0, "numFulfilledBecauseLocallyAvailable", 0, "numNotFulfilledBecauseExhausted", 0, "sizeFulfilledInJob", 0,
                    "numToBefulfilledInJob", wishes[wl].Count.ToString()));
        }

        JObject WishlistItem(JObject w, string self)
        {
            string uid = (string)w["wishlistUID"];
            return J(W + "Wishlist", "itemID", w["itemID"], "wishlistUID", uid, "name", w["name"], "numWishes", wishes[uid].Count,
                "fulfillingClients", A(Clients().Where(c => fulfilment.ContainsKey(uid + "/" + c[0])).Select(c => Client(uid, c[0], self))));
        }

        JObject Wish(string uid, int id)
        {
            var ar = artists.FirstOrDefault(a => a.uid == uid);
            var al = albums.FirstOrDefault(a => a.uid == uid);
            var tr = tracks.FirstOrDefault(t => t.uid == uid);
            var co = compilations.FirstOrDefault(c => c.uid == uid);
            if (ar != null) return J(W + "Artist", "itemID", id, "artistUID", uid, "artist", ar.name, "importance", 1.0, "coverUrl", BaseUrl + "cover/" + uid);
            if (al != null) return J(W + "Album", "itemID", id, "albumUID", uid, "name", al.name, "albumArtist", artists.First(a => a.uid == al.artist).name, "year", al.year, "importance", 1.0, "coverUrl", BaseUrl + "cover/" + uid);
            if (tr != null) return J(W + "Track", "itemID", id, "trackUID", uid, "title", tr.title, "artist", ArtistOf(tr).name, "importance", tr.importance);
            if (co != null) return J(W + "Compilation", "itemID", id, "compilationUID", uid, "compilation", co.name, "year", co.year, "importance", 1.0, "coverUrl", BaseUrl + "cover/" + uid);
            throw new Fail(400, 3, "Wish " + uid + " not found");
        }

        int WishId(string list, string uid)
        {
            int id;
            if (!wishIds.TryGetValue(list + "/" + uid, out id)) wishIds[list + "/" + uid] = id = nextItemId++;
            return id;
        }

        /// <summary>
        /// Pushes a list event (InsertItems, ReplaceItems, DeleteItems) to the sessions it concerns: a change of the
        /// wishlists to all, a change of one list's wishes to the sessions whose last wishes request was for it.
        /// </summary>
        void Announce(string resource, string list, string type, params object[] kv)
        {
            var ev = J("jData.events.List." + type, new object[] { "functionality", "wishlist", "resource", resource, "revision", WishRevision }.Concat(kv).ToArray());
            List<XmppClient> targets;
            lock (xmppClients) targets = xmppClients.Where(c => list == null || sessions.ContainsKey(c.Session) && (string)sessions[c.Session]["viewing"] == list).ToList();
            foreach (var c in targets) Post(c, ev);
        }

        List<string> WishUids(Req q) { return ((q.Body as JObject)?["wishUID"] as JArray ?? new JArray()).Select(x => (string)x).ToList(); }

        string NewWishlist(string name, IEnumerable<string> content, string self)
        {
            if (string.IsNullOrEmpty(name) || wishlists.Any(w => (string)w["name"] == name)) throw new Fail(400, 1, "The name " + name + " is already in use");
            if (wishlists.Count >= 20) throw new Fail(400, 0, "At most 20 wishlists");
            foreach (var u in content) Wish(u, 0);
            string uid = "wl" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var last = wishlists.LastOrDefault();
            wishlists.Add(J(null, "wishlistUID", uid, "itemID", nextItemId++, "name", name));
            wishes[uid] = content.Distinct().ToList();
            Announce("wishlists", null, "InsertItems", "data", new JArray(WishlistItem(wishlists.Last(), self)), "predecessorItemID", last == null ? null : last["itemID"]);
            return J(null, "wishlistUID", uid).ToString();
        }

        string Wishlist(Req q, List<string> p)
        {
            string self = q.Session != null && sessions.ContainsKey(q.Session) ? (string)sessions[q.Session]["machine"] : Clients()[0][0];
            switch (p[0])
            {
                case "clients": return Set(W + "ClientResultSet", Clients().Select(c => J(W + "ClientForDisplay", "clientUID", c[0], "name", c[1], "self", c[0] == self))).ToString();
                case "wishlists": return J(W + "WishlistResultSet", "revision", WishRevision, "data", A(wishlists.Select(w => WishlistItem(w, self)))).ToString();
                case "new": return NewWishlist(q.P("name"), new string[0], self);
                case "import": return NewWishlist(q.P("name"), Regex.Matches(q.P("content") ?? string.Empty, "uid=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList(), self);
            }
            var wl = wishlists.FirstOrDefault(w => (string)w["wishlistUID"] == p[0]) ?? throw new Fail(400, 2, "Wishlist not found");
            string uid = p[0], call = string.Join("/", p.Skip(1));
            bool busy = fulfilment.Keys.Any(k => k.StartsWith(uid + "/") && (string)fulfilment[k]["state"] == "pending");
            Action changed = () => Announce("wishlists", null, "ReplaceItems", "data", new JArray(WishlistItem(wl, self)));
            switch (call)
            {
                case "delete":
                    if (busy) throw new Fail(400, 11, "Not allowed while fulfilling");
                    wishlists.Remove(wl); wishes.Remove(uid);
                    Announce("wishlists", null, "DeleteItems", "itemIDList", new JArray(wl["itemID"]));
                    return string.Empty;
                case "rename":
                    if (wishlists.Any(w => (string)w["name"] == q.P("name"))) throw new Fail(400, 1, "The name is already in use");
                    wl["name"] = q.P("name");
                    changed();
                    return string.Empty;
                case "export":
                    var ex = WishUids(q);
                    var xml = new StringBuilder("<wishlist name=\"" + System.Security.SecurityElement.Escape((string)wl["name"]) + "\">");
                    foreach (var u in wishes[uid].Where(u => ex.Count == 0 || ex.Contains(u))) xml.Append("<wish uid=\"" + u + "\"/>");
                    return J(null, "name", wl["name"], "content", xml.Append("</wishlist>").ToString()).ToString();
                case "wishes":
                    if (q.Session != null && sessions.ContainsKey(q.Session)) sessions[q.Session]["viewing"] = uid;
                    return J(W + "WishesResultSet", "revision", WishRevision, "groups", new JArray(), "data", A(wishes[uid].Select(u => Wish(u, WishId(uid, u))))).ToString();
                case "wishes/add":
                    var before = wishes[uid].LastOrDefault();
                    var added = WishUids(q).Distinct().Where(u => !wishes[uid].Contains(u)).ToList();
                    foreach (var u in added) Wish(u, 0);
                    wishes[uid].AddRange(added);
                    if (added.Count > 0)
                    {
                        Announce("wishes", uid, "InsertItems", "data", A(added.Select(u => Wish(u, WishId(uid, u)))), "predecessorItemID", before == null ? (int?)null : WishId(uid, before));
                        changed();
                    }
                    return string.Empty;
                case "wishes/remove":
                    var removed = WishUids(q);
                    foreach (var u in removed) if (!wishes[uid].Contains(u)) throw new Fail(400, 3, "Wish " + u + " not found");
                    wishes[uid].RemoveAll(removed.Contains);
                    Announce("wishes", uid, "DeleteItems", "itemIDList", new JArray(removed.Distinct().Select(u => WishId(uid, u))));
                    changed();
                    return string.Empty;
                case "refreshResultingTracks":
                    return string.Empty;
            }
            if (p.Count == 3 && Clients().Any(c => c[0] == p[1]))
            {
                string key = uid + "/" + p[1];
                JObject f;
                fulfilment.TryGetValue(key, out f);
                bool running = f != null && (string)f["state"] == "pending";
                switch (p[2])
                {
                    case "start":
                        if (running) throw new Fail(400, 8, "Not allowed while fulfilling");
                        fulfilment[key] = J(null, "state", "pending", "job", (q.Body as JObject)?["fulfillmentJob"], "time", q.P("time"));
                        changed();
                        return string.Empty;
                    case "stop":
                        if (!running) throw new Fail(400, 9, "Only allowed while fulfilling");
                        f["state"] = "stoppedUser";
                        changed();
                        return string.Empty;
                    case "resetFulfillmentState": fulfilment.Remove(key); changed(); return string.Empty;
                }
            }
            throw new Fail(400, 7, "Unknown target client " + (p.Count > 1 ? p[1] : string.Empty));
        }

        // ---- Dialog API: every answer is the unpaid state; restricted features stay restricted ----
        string Dialog(Req q, string sid, string call)
        {
            if (!sessions.ContainsKey(sid)) throw new Fail(401, 1, "session unknown");
            if (call == "getaction")
                return J("Dialog_API.ActionDescriptionObject", "type", 2, "ActionID", (q.Body as JObject)?["ActionID"], "targetUrl", BaseUrl + "buynow", "DialogDescription", null).ToString();
            string feature = call == "restrictedfeature" ? (string)(q.Body as JObject)?["featurename"] : null;
            return J("Dialog_API.UpdateBlock",
                "Update", J("Dialog_API.UpdateBlockUpdate", "UpdateButtonState", 0, "UpdateButtonText", "", "UpdateButtonTooltip", ""),
                "Buynow", J("Dialog_API.UpdateBlockBuynow", "BuynowButtonState", 1, "BuynowButtonText", "Buy now",
                    "BuynowButtonTooltip", feature == null ? "Not licensed" : "Not licensed: " + feature, "BuynowAtStartup", 0, "BuynowAtEnd", 0,
                    // The start report and a refused feature's answer carry the BuyNow dialog (General.dialog_type 2 = buynow); its content is the offer's address.
                    "DialogDescription", J("Dialog_API.CDialogDescription", "General", J("Dialog_API.DialogDescriptionGeneral", "dialog_type", 2,
                        "caption", "Buy now", "content", BaseUrl + "buynow", "modal", true), "Buynow", J("Dialog_API.DialogDescriptionBuyNow", "pos", null))),
                "AdditionalDlg", J("Dialog_API.UpdateBlockAdditional", "AdditionalDlg", 0), "ContextMenu", new JArray()).ToString();
        }

        /// <summary>
        /// The Buy Now offer (the XML BuyNowContent reads): the products with their prices; buying one goes to the
        /// licence server, which refuses.
        /// </summary>
        string BuyNowXml()
        {
            var products = new XElement("products", Products.Select(p => new XElement("product",
                new XAttribute("id", p[0]), new XAttribute("regType", 1), new XAttribute("name", p[1]),
                new XAttribute("shortname", p[1]), new XAttribute("origPrice", p[2]), new XAttribute("reducedPrice", p[3]),
                new XAttribute("shopUrl", BaseUrl + "licence/buy/" + p[0]), new XElement("shortdesc", p[4]), new XElement("middesc", p[4]))));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement("buynow", products).ToString(SaveOptions.DisableFormatting);
        }

        // ---- usage events ----
        string Ude(Req q, string sid, string command)
        {
            if (sid == "new_session" && command == "session/start")
            {
                sid = Guid.NewGuid().ToString("N");
                udeSessions[sid] = q.Raw;
            }
            else if (!udeSessions.ContainsKey(sid)) throw new Fail(404, 404, "usage session unknown");
            lock (UsageEvents) UsageEvents.Add(sid + " " + command + " " + q.Raw);
            return J(null, "status", "ok", "session_id", sid).ToString();
        }

        // ---- cloud sync storage (Weave basic objects per user and collection) ----
        double lastModified;

        string Sync(Req q, string user, string collection, string id)
        {
            Dictionary<string, JObject> c;
            if (!storage.TryGetValue(user + "/" + collection, out c)) storage[user + "/" + collection] = c = new Dictionary<string, JObject>();
            double now = Math.Max(Math.Round((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds, 2), lastModified + 0.01);
            switch (q.Method)
            {
                case "GET":
                    double newer;
                    IEnumerable<JObject> items = c.Values.Where(w => !double.TryParse(q.P("newer"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out newer) || (double)w["modified"] > newer);
                    items = q.P("sort") == "newest" ? items.OrderByDescending(w => (double)w["modified"]) : q.P("sort") == "index" ? items.OrderByDescending(w => (int?)w["sortindex"] ?? 0) : items;
                    // Whole records are returned here whether or not the request sets the full
                    // parameter, unlike the Weave storage API, whose collection GET gives only the
                    // ids unless full is set.
                    return A(items.Take(Limit(q, int.MaxValue))).ToString();
                case "DELETE":
                    if (id != null) c.Remove(id); else c.Clear();
                    return "true";
            }
            lastModified = now;
            var success = new JArray();
            var failed = new JObject();
            bool changed = false;
            foreach (var w in (q.Body as JArray ?? new JArray(q.Body)).OfType<JObject>())
            {
                string wid = (string)w["id"] ?? id;
                if (string.IsNullOrEmpty(wid)) { failed["::invalid"] = new JArray("Missing required field: id"); continue; }
                JObject old;
                changed |= !c.TryGetValue(wid, out old) || (string)old["payload"] != (string)w["payload"] || (int?)old["sortindex"] != (int?)w["sortindex"];
                w["id"] = wid;
                w["modified"] = now;
                c[wid] = w;
                success.Add(wid);
            }
            // A change reaches the user's other sessions (an upload of equal records is none) as a "userdata" event.
            List<XmppClient> targets;
            lock (xmppClients) targets = changed ? xmppClients.Where(x => sessions.ContainsKey(x.Session) && (string)sessions[x.Session]["username"] == user).ToList() : new List<XmppClient>();
            foreach (var x in targets) Post(x, J("jData.events.Sync.ChangedCollection", "functionality", "userdata", "resource", null, "collection", collection));
            return J(null, "modified", now.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), "success", success, "failed", failed).ToString();
        }
    }
}
