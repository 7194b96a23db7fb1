/*
 * Fetches music data for an artist browser from a server: name searches, albums and tracks of
 * artists, genres, compilations, similar artists and tracks, and upload of the user's own artist
 * collection. Each public static method checks or defaults its arguments, fills a query collection
 * or a dictionary body, and builds a path under media/kind/music/. The base class's GET or POST
 * result is passed to the private constructor, and Request() is then called on the new instance.
 * Most methods return Response cast with `as`, so a response of another type comes back as null.
 * Calls share no state beyond the wildcard constants, and each one builds its own instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using Utils;
using jData.media;
using jData.util;
using log4net;
using fastJSON;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// API wrapper for acquiring from server the data needed in the artist browser.
    /// </summary>
    public class ArtistBrowserAPI : TormeraServerBaseAPI
    {
        /// <summary>
        /// Wildcard path segments put in place of a missing album, genre or time period, so the
        /// server path always has the same number of segments.
        /// </summary>
        private const string ALBUM_ALL = "album_all";
        private const string GENRE_ALL = "genre_all";
        private const string YEAR_ALL = "year_all";
        private ArtistRequestType artistRequestType = ArtistRequestType.Others;

        /// <summary>
        /// Constructor is private, use the static methods.
        /// </summary>
        private ArtistBrowserAPI(TormeraServerBaseAPI apiBase, ArtistRequestType artistRequestType = ArtistRequestType.Others) : base(apiBase)
        {
            this.artistRequestType = artistRequestType;
        }

        /// <summary>
        /// Gives the path tail, relative to media/kind/music/, for all tracks of an artist across
        /// every genre and album. For example, "a1" gives "genre_all/a1/album_all/tracks". That is
        /// the same path getTracksOfArtistAlbum builds with a null album and genre, and the form
        /// getTracksOfArtistAlbum_Obsolete expects as its navigationUrl.
        /// </summary>
        public static string buildTracksNavigationUrl(string artistUid)
        {
            return String.Format("{0}/{1}/{2}/tracks", GENRE_ALL, artistUid, ALBUM_ALL);
        }

        /// <summary>
        /// Returns "True" only when every bit of flag is set in value, with bool.ToString's
        /// capitalisation. For example, value ARTIST|TRACK with flag TRACK masks to TRACK, which
        /// equals the flag, so the result is "True"; with flag STATION the mask differs from the
        /// flag, so the result is "False".
        /// </summary>
        private static string hasType(SearchMusic.Proposals value, SearchMusic.Proposals flag)
        {
            return ((flag == (value & flag)).ToString());
        }

        public static SearchProposalResults getProposalsByName(string prefixString, int limit, SearchMusic.Proposals requestTypes, bool includeEnteredTextInToResults = true)
        {
            // An empty or null prefix returns null without contacting the server.
            if (string.IsNullOrEmpty(prefixString))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            // The prefix is URL-encoded before it is added, so the collection holds the encoded
            // form rather than the raw text.
            queryCollection.Add("name", HttpUtility.UrlEncode(prefixString));
            queryCollection.Add("limit", limit.ToString());
            // Each proposal kind becomes its own "True"/"False" parameter, decoded from the
            // requestTypes flag set by hasType.
            queryCollection.Add("artists", hasType(requestTypes, SearchMusic.Proposals.ARTIST));
            queryCollection.Add("tracks", hasType(requestTypes, SearchMusic.Proposals.TRACK));
            queryCollection.Add("tracksForAnyArtist", hasType(requestTypes, SearchMusic.Proposals.TRACK_ANYARTIST));
            queryCollection.Add("compilations", hasType(requestTypes, SearchMusic.Proposals.COMPILATION));
            queryCollection.Add("stations", hasType(requestTypes, SearchMusic.Proposals.STATION));
            // Inverted and lowercased, so the default includeEnteredTextInToResults=true sends
            // "false". This differs in case from the capitalised flags above.
            queryCollection.Add("onlyMatchingConcepts", (!includeEnteredTextInToResults).ToString().ToLower());

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/proposalsbyname", null, queryCollection));
            api.Request();

            return api.Response as SearchProposalResults;
        }

        public static ArtistResultSet getArtistsByNameData(string artistName, int limit, string resource)
        {
            // A missing artist name returns null before any request; limit is sent unchecked.
            if (string.IsNullOrEmpty(artistName))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("name", HttpUtility.UrlEncode(artistName));
            queryCollection.Add("limit", limit.ToString());
            // resource is optional here and in the other methods; an empty value leaves the
            // parameter out instead of sending it blank.
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/artistsbyname", null, queryCollection));
            api.Request();

            return api.Response as ArtistResultSet;
        }

        public static AlbumResultSet getArtistAlbumsByName(string artistName, string albumName, int limit, string resource)
        {
            // Both names are required; either one empty returns null.
            if (string.IsNullOrEmpty(artistName) || string.IsNullOrEmpty(albumName))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("artistname", HttpUtility.UrlEncode(artistName));
            queryCollection.Add("albumname", HttpUtility.UrlEncode(albumName));
            queryCollection.Add("limit", limit.ToString());
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/albumsbynames", null, queryCollection));
            api.Request();

            return api.Response as AlbumResultSet;
        }

        public static Album getAlbumOfArtistTrack(string artistName, string trackName, string resource)
        {
            if (string.IsNullOrEmpty(artistName) || string.IsNullOrEmpty(trackName))
            {
                return null;
            }

            // Uses the same albumsbynames endpoint as getArtistAlbumsByName, but passes a track
            // name instead of an album name and fixes the limit at 1.
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("artistname", HttpUtility.UrlEncode(artistName));
            queryCollection.Add("trackname", HttpUtility.UrlEncode(trackName));
            queryCollection.Add("limit", "1");
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/albumsbynames", null, queryCollection));
            api.Request();

            var albumRes = api.Response as AlbumResultSet;
            // Only the first album is returned. A null response, null data or an empty list all
            // give null.
            if (albumRes != null && albumRes.data != null && albumRes.data.Count > 0)
            {
                return albumRes.data[0];
            }

            return null;
        }

        public static Track getArtistTrack(string artistName, string trackName)
        {
            // Both names are required. No resource parameter is sent, unlike the album lookups.
            if (string.IsNullOrEmpty(artistName) || string.IsNullOrEmpty(trackName))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("artistname", HttpUtility.UrlEncode(artistName));
            queryCollection.Add("trackname", HttpUtility.UrlEncode(trackName));
            queryCollection.Add("limit", "1");

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/tracksbynames", null, queryCollection));
            api.Request();

            var trackResultSet = api.Response as TrackResultSet;
            // As in the album lookup, only the first track of the result set is used, and any
            // empty or missing result gives null.
            if (trackResultSet != null && trackResultSet.data != null && trackResultSet.data.Count > 0)
            {
                return trackResultSet.data[0];
            }

            return null;
        }

        public static AlbumResultSet getAlbumsOfArtist(string artistUID, string genreUID)
        {
            // The artist UID is required, but a missing genre falls back to genre_all. For
            // example, artist "a1" with no genre requests media/kind/music/genre_all/a1/albums.
            if (string.IsNullOrEmpty(artistUID))
            {
                return null;
            }
            if (string.IsNullOrEmpty(genreUID))
            {
                genreUID = GENRE_ALL;
            }
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + genreUID + "/" + artistUID + "/albums"));
            api.Request();

            return api.Response as AlbumResultSet;
        }

        /// <summary>
        /// Maps the order enum to the server's query value. A value outside the three listed cases
        /// falls through and returns the literal "internal failure" string, which callers send
        /// unchanged as the order parameter.
        /// </summary>
        public static string ToString(TracksOrder order)
        {
            switch (order)
            {
                case TracksOrder.Importance: return "importance";
                case TracksOrder.Alphabetical: return "alphabetical";
                case TracksOrder.TrackNumber: return "tracknumber";
            }
            return "internal failure";
        }

        /// <summary>
        /// stationUId is not checked and is inserted straight into the path. The order string is
        /// passed through as given, and limit defaults to 100.
        /// </summary>
        public static TrackResultSet getTracksOfRadioStation(string stationUId, string recentnessOrder, int limit = 100)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("order", recentnessOrder);
            queryCollection.Add("limit", String.Format("{0}", limit));
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("",
                "media/kind/music/" + stationUId + "/tracks", null, queryCollection));
            api.Request();
            TrackResultSet response = api.Response as TrackResultSet;
            return response;
        }

        /// <summary>
        /// Obsolete! Use getTracksOfArtistAlbum() instead.
        /// </summary>
        public static TrackResultSet getTracksOfArtistAlbum_Obsolete(string navigationUrl, TracksOrder order)
        {
            // navigationUrl is appended after media/kind/music/ as-is, so it must already be a
            // path such as the one buildTracksNavigationUrl returns.
            if (string.IsNullOrEmpty(navigationUrl))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("order", ToString(order));


            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + navigationUrl, null, queryCollection));
            api.Request();

            return api.Response as TrackResultSet;
        }

        public static TrackResultSet getTracksOfGenre(string genreUId, string timePeriod, string recentness, int limit = 100)
        {
            string urlPath = "media/kind/music/";
            // Missing genre and time period both fall back to wildcards. For example, null and
            // null with recentness "new" request
            // genre_all/year_all/tracks?limit=100&recentness=new.
            if (string.IsNullOrEmpty(genreUId))
            {
                genreUId = GENRE_ALL;
            }
            if (string.IsNullOrEmpty(timePeriod))
            {
                timePeriod = YEAR_ALL;
            }
            urlPath += genreUId + "/" + timePeriod + "/tracks";
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("limit", String.Format("{0}", limit));
            if (!String.IsNullOrEmpty(recentness))
            {
                queryCollection.Add("recentness", recentness);
            }
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", urlPath, null, queryCollection));
            api.Request();
            
            return api.Response as TrackResultSet;
        }
        
        /// <summary>
        /// genreUId comes last because it is optional, yet it is the first path segment. artistUId
        /// is not checked, so an empty value leaves an empty segment between the slashes.
        /// </summary>
        public static TrackResultSet getTracksOfArtistAlbum(string artistUId, string albumUId, TracksOrder order, string genreUId = null)
        {
            string urlPath = "media/kind/music/";
            if (string.IsNullOrEmpty(genreUId))
            {
                genreUId = GENRE_ALL;
            }
            if (string.IsNullOrEmpty(albumUId))
            {
                albumUId = ALBUM_ALL;
            }
            // With genre and album both defaulted, the path equals media/kind/music/ followed by
            // buildTracksNavigationUrl(artistUId).
            urlPath += genreUId + "/" + artistUId + "/" + albumUId + "/tracks";
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("order", ToString(order));


            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", urlPath, null, queryCollection));
            api.Request();

            return api.Response as TrackResultSet;
        }

        /// <summary>
        /// Path order is genre, time period, compilation, then "tracks". The compilation UID is not
        /// defaulted, and no query parameters are sent.
        /// </summary>
        public static TrackResultSet getTracksOfCompilationAlbum(string compilationUId, string genreUId, string timePeriod)
        {
            string urlPath = "media/kind/music/";
            if (string.IsNullOrEmpty(genreUId))
            {
                genreUId = GENRE_ALL;
            }
            if (string.IsNullOrEmpty(timePeriod))
            {
                timePeriod = YEAR_ALL;
            }
            urlPath += genreUId + "/" + timePeriod + "/" + compilationUId + "/tracks";
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", urlPath));
            api.Request();

            return api.Response as TrackResultSet;
        }
        
        public static ArtistResultSet getArtistsForGenreUID(string genreUID, string resource, int maxCount)
        {
            // Unlike most lookups, a missing genre is defaulted rather than rejected. The count
            // check comes second, so maxCount of zero or below returns null even when the genre is
            // valid.
            if (string.IsNullOrEmpty(genreUID))
            {
                genreUID = GENRE_ALL;
            }
            if (maxCount <= 0)
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("limit", maxCount.ToString());
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + genreUID + "/artists", null, queryCollection));
            api.Request();
            return api.Response as ArtistResultSet;
        }

        public static ArtistResultSet getSimilarArtists(string artistUID, string resource, string zoomLevel, int maxCount)
        {
            if (string.IsNullOrEmpty(artistUID))
            {
                return null;
            }
            // The count is clamped rather than rejected. For example, 0 or -5 becomes 100, 150
            // becomes 100, and 40 stays 40.
            if ((maxCount <= 0)||(maxCount>100))
            {
                maxCount = 100;
            }
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("limit", maxCount.ToString());
            // zoomLevel is sent as the importance parameter whether or not it is empty.
            queryCollection.Add("importance", zoomLevel);
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + artistUID + "/similar", null, queryCollection));
            api.Request();
            return api.Response as ArtistResultSet;
        }

        /// <summary>
        /// No arguments are required. With an empty resource the query collection stays empty and
        /// the request goes to media/kind/music/genres alone.
        /// </summary>
        public static GenreResultSet getAllGenres(string resource)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            if (!String.IsNullOrEmpty(resource)) queryCollection.Add("resource", resource);
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/genres", null, queryCollection));
            api.Request();
            return api.Response as GenreResultSet;
        }

        /// <summary>
        /// Uploads the user's own collection with POST and reports success as a bool instead of
        /// returning data.
        /// </summary>
        public static bool useOwnCollection(List<MOP.ArtistGenreCount> artists, string resource)
        {
            Dictionary<string, object> requestData = new Dictionary<string, object>();

            // Each artist becomes its own single-key dictionary in a list, which gives a body
            // shaped like [{artist: {genre: "count"}}, ...]. The counts are sent as strings.
            List<Dictionary<string, Dictionary<string, string>>> collection = new List<Dictionary<string, Dictionary<string, string>>>();
            foreach (var artist in artists)
            {
                Dictionary<string, Dictionary<string, string>> artistDict = new Dictionary<string, Dictionary<string, string>>();
                // Names and genres pass through JsonSerializerUtil.EscapeString before use as
                // keys. ToDictionary throws ArgumentException if two genres of one artist escape
                // to the same key, and a null artists list throws in the foreach.
                artistDict.Add(JsonSerializerUtil.EscapeString(artist.artist),artist.genreCountList.ToDictionary(genreCount => JsonSerializerUtil.EscapeString(genreCount.genre), genreCount => genreCount.count.ToString()));
                collection.Add(artistDict);
            }
            requestData.Add("resource", resource);
            requestData.Add("collection", collection);

            ArtistBrowserAPI api = new ArtistBrowserAPI(POST("", "media/kind/music/usecollection", requestData, true));
            var res = api.Request();
            // Success requires Request() to return null and Error to be null. Any non-null return
            // from Request, or any error, counts as failure.
            return ((res == null)&&(api.Error == null));
        }

        public static ArtistResultSet ownCollectionStartArtists(List<string> artists, string resource, int limit)
        {
            // Unlike useOwnCollection, the artist names go into the body as a plain list without
            // escaping, and limit is sent as a number.
            Dictionary<string, object> requestData = new Dictionary<string, object>();            
            requestData.Add("resource", resource);
            requestData.Add("limit", limit);
            requestData.Add("collection", artists);
            ArtistBrowserAPI api = new ArtistBrowserAPI(POST("", "media/kind/music/startartists", requestData, true));
            api.Request();

            return api.Response as ArtistResultSet;
        }

        public static CompilationResultSet getSimilarCompilations(string artistOrTrackUID, string timePeriod, string recentness, int limit = 100)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            // A negative limit leaves the parameter out; zero is still sent. timePeriod and
            // recentness are added only when non-empty. artistOrTrackUID is not checked before it
            // goes into the path.
            if (limit >= 0)
            {
                queryCollection.Add("limit", String.Format("{0}", limit));
            }
            if (!String.IsNullOrEmpty(timePeriod))
            {
                queryCollection.Add("timeperiod", timePeriod);
            }
            if (!String.IsNullOrEmpty(recentness))
            {
                queryCollection.Add("recentness", recentness);
            }

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + artistOrTrackUID + "/similarcompilations", null, queryCollection));
            api.Request();
            return api.Response as CompilationResultSet;
        }

        public static TrackResultSet getSimilarTracks(string artistOrTrackUID, string timePeriod, string recentness, int limit = 100)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            // Same parameter rules as getSimilarCompilations; only the endpoint and the result
            // type differ.
            if (limit >= 0)
            {
                queryCollection.Add("limit", String.Format("{0}", limit));
            }
            if (!String.IsNullOrEmpty(timePeriod))
            {
                queryCollection.Add("timeperiod", timePeriod);
            }
            if (!String.IsNullOrEmpty(recentness))
            {
                queryCollection.Add("recentness", recentness);
            }

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + artistOrTrackUID + "/similartracks", null, queryCollection));
            api.Request();
            return api.Response as TrackResultSet;
        }

        public static CompilationResultSet getGenreCompilations(string genreUId, string timePeriod, string recentness=null)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            if (!String.IsNullOrEmpty(recentness))
            {
                queryCollection.Add("recentness", recentness);
            }
            // Only the genre is defaulted here. timePeriod goes into the path unchanged and is not
            // replaced with year_all as in getTracksOfGenre.
            if (String.IsNullOrEmpty(genreUId))
            {
                genreUId = GENRE_ALL;
            }

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + genreUId + "/" + timePeriod + "/compilations", null, queryCollection));
            api.Request();
            return api.Response as CompilationResultSet;
        }

        public static CompilationResultSet getTopChartsCompilations(string timePeriod)
        {
            // timePeriod is the only path segment before "charts" and is not checked or defaulted.
            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + timePeriod + "/charts"));
            api.Request();
            return api.Response as CompilationResultSet;
        }


        public static CompilationResultSet getCompilations(string genreUID, int year)
        {
            if (String.IsNullOrEmpty(genreUID))
            {
                genreUID = GENRE_ALL;
            }
            // A year of zero or below selects all years, while any other value builds the segment
            // directly. For example, 1999 gives "year_1999", so genre null with 1999 requests
            // genre_all/year_1999/compilations.
            string timePeriod = (year <= 0) ? YEAR_ALL : "year_" + year.ToString();

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/" + genreUID + "/" + timePeriod + "/compilations"));
            api.Request();
            return api.Response as CompilationResultSet;
        }

        /// <summary>
        /// Sends the close request for a resource. The response is not read, and nothing is
        /// returned to the caller.
        /// </summary>
        public static void closeResource(string resource)
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            // With no resource the request still goes out, just without the parameter.
            if (!String.IsNullOrEmpty(resource))
            {
                queryCollection.Add("resource", resource);
            }


            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/close", null, queryCollection));
            api.Request();
        }

        /// <summary>
        /// Only fullName is required. source is URL-encoded and added without a check, even when it
        /// is null or empty.
        /// </summary>
        public static TrackTags getMusicTrackTags(String fullName, String source)
        {
            if (String.IsNullOrEmpty(fullName))
            {
                return null;
            }

            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);
            queryCollection.Add("fullName", HttpUtility.UrlEncode(fullName));
            queryCollection.Add("source", HttpUtility.UrlEncode(source));

            ArtistBrowserAPI api = new ArtistBrowserAPI(GET("", "media/kind/music/ismusic", null, queryCollection));
            api.Request();

            // Hits the ismusic endpoint and expects TrackTags back; any other response type yields
            // null.
            return api.Response as TrackTags;
        }
        
    }
}
