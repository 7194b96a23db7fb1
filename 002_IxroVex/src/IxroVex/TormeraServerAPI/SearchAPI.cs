using System.Collections.Generic;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Reports a search the server asked this client to run: the results found and the state of
    /// each plugin.
    /// </summary>
    public class SearchAPI : TormeraServerBaseAPI
    {
        private SearchAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {
        }

        /// <summary>
        /// Posts {"results": [...]} to media/kind/music/search/{searchId}/results.
        /// </summary>
        public static void sendSearchResults(string searchId, List<SearchResultToSend> results)
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams["results"] = results;
            new SearchAPI(POST("tracksearch", "media/kind/music/search/" + searchId + "/results", postParams, true)).Request();
        }

        /// <summary>
        /// Posts {"status": {plugin: state}} to media/kind/music/search/{searchId}/status.
        /// </summary>
        public static void sendSearchStatus(string searchId, Dictionary<string, string> pluginStates)
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams["status"] = pluginStates;
            new SearchAPI(POST("tracksearch", "media/kind/music/search/" + searchId + "/status", postParams, false)).Request();
        }
    }
}
