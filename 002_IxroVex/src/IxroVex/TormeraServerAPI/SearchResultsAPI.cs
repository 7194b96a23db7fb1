using System.Collections.Generic;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Starts a music search for tracks of an artist, track, genre, station or compilation. The
    /// reply holds the tracks known at once (a TrackResultSet); results the search plugins find
    /// later come as events for the request's resource.
    /// </summary>
    public class SearchResultsAPI : TormeraServerBaseAPI
    {
        private SearchResultsAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {
        }

        public static SearchResultsAPI searchByArtist(string artistUID, string albumUID, SearchRequestData searchData)
        {
            return search("artist", searchData, "artistUID", artistUID, "albumUID", albumUID);
        }

        /// <summary>
        /// A null artistUID searches the track by any artist.
        /// </summary>
        public static SearchResultsAPI searchByTrack(string artistUID, string trackUID, SearchRequestData searchData)
        {
            return search("track", searchData, "artistUID", artistUID, "trackUID", trackUID);
        }

        public static SearchResultsAPI searchBySimilarTracks(SearchRequestData searchData, string compilationUID, string timePeriod, string recentness)
        {
            return search("similar", searchData, "uid", compilationUID, "timeperiod", timePeriod, "recentness", recentness);
        }

        public static SearchResultsAPI searchByGenre(string genreUID, SearchRequestData searchData, string timePeriod, string recentness)
        {
            return search("genre", searchData, "genreUID", genreUID, "timeperiod", timePeriod, "recentness", recentness);
        }

        public static SearchResultsAPI searchByStationUID(string stationUID, SearchRequestData searchData)
        {
            return search("station", searchData, "stationUID", stationUID);
        }

        public static SearchResultsAPI searchByCompilation(string compilationUID, SearchRequestData searchData)
        {
            return search("compilation", searchData, "compilationUID", compilationUID);
        }

        /// <summary>
        /// Posts {"search": searchData, name: value...} to media/kind/music/search/{by}; empty
        /// values are left out.
        /// </summary>
        private static SearchResultsAPI search(string by, SearchRequestData searchData, params string[] namesAndValues)
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams["search"] = searchData;
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                if (!string.IsNullOrEmpty(namesAndValues[i + 1]))
                {
                    postParams[namesAndValues[i]] = namesAndValues[i + 1];
                }
            }
            SearchResultsAPI api = new SearchResultsAPI(POST("media", "media/kind/music/search/" + by, postParams, false));
            api.serializeNullValues = false;
            return api;
        }
    }
}
