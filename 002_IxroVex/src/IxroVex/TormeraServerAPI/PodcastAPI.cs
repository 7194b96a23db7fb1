/*
 * Builds podcast browse, search, episode-list and pin requests. Every query comes from toQuery,
 * which combines the GUI parameters with the language fields held statically and set by
 * UpdatePodcastLanguageSettings. Until that method runs, no language is sent. The navigation
 * methods only build the request object, while setPinningState also runs it.
 */
using ManagedInterfaces;
using System.Collections.Specialized;
using System.Web;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Podcast browse REST-API, the podcast counterpart of TVProgramsAPI.
    /// </summary>
    public class PodcastAPI : BroadcastAPI
    {
        public static string ResourceName = "podcast";

        /// <summary>
        /// The language fields are shared by all requests; an empty value leaves that parameter out
        /// of the query.
        /// </summary>
        private static string primaryLanguage = string.Empty;
        private static string secondaryLanguage = string.Empty;

        private PodcastAPI(TormeraServerBaseAPI apiBase) :
            base(apiBase)
        {
        }

        /// <summary>
        /// The podcast settings hold no language of their own: podcasts in the program's language
        /// come first.
        /// </summary>
        public static void UpdatePodcastLanguageSettings(IPodcastConfig config)
        {
            // Only the program's language is used, and a null Language becomes empty, so toQuery
            // omits it.
            primaryLanguage = TormeraInfo.Instance.Language ?? string.Empty;
            // Because this is always cleared, no secondaryLanguage is sent after this runs.
            secondaryLanguage = string.Empty;
        }

        public static void getLanguage(out string primary, out string secondary)
        {
            primary = primaryLanguage;
            secondary = secondaryLanguage;
        }

        public static PodcastAPI navigateHome(PodcastAPI_ParametersData dataFromGUI)
        {
            return navigateTo("/broadcast/podcast/browse/HomeView/", dataFromGUI.basePath, toQuery(dataFromGUI));
        }

        public static PodcastAPI navigate(string relativeUri, PodcastAPI_ParametersData dataFromGUI)
        {
            return navigateTo(relativeUri, dataFromGUI.basePath, toQuery(dataFromGUI));
        }

        public static PodcastAPI refresh(PodcastAPI_ParametersData dataFromGUI)
        {
            PodcastAPI api = navigateTo("/broadcast/podcast/browse/refresh/", dataFromGUI.basePath, toQuery(dataFromGUI));
            // Same query as a browse; only the request type marks it as a refresh.
            api.RequestType = BroadcastAPI.eRequestType.refreshRequest;
            return api;
        }

        public static PodcastAPI search(string searchText, PodcastAPI_ParametersData dataFromGUI)
        {
            // The text is written into the caller's object, so later calls with that object keep
            // sending this query.
            dataFromGUI.query = searchText;
            return navigateTo("/broadcast/podcast/browse/HomeView/SearchView/", dataFromGUI.basePath, toQuery(dataFromGUI));
        }

        public static PodcastAPI podcastEpisodeList(string podcastUID, PodcastAPI_ParametersData dataFromGUI)
        {
            // This overwrites the caller's resource, for example "podcast" plus "sublist" gives
            // "podcastsublist".
            dataFromGUI.resource = ResourceName + "sublist";
            NameValueCollection paramsToSend = toQuery(dataFromGUI);
            paramsToSend.Add("podcastUID", podcastUID);
            // Here the episode-list path goes in as the base path with no relative URI, so the
            // GUI's basePath is not used.
            return navigateTo(null, "/broadcast/podcast/PodcastEpisodeList/", paramsToSend);
        }

        /// <summary>
        /// Pins or unpins synchronously; true when the server took it.
        /// </summary>
        public static bool setPinningState(int? itemID, bool pin, PodcastAPI_ParametersData dataFromGUI)
        {
            // Pin and unpin requests carry the same query as a browse, including resource,
            // languages and tile mode.
            BroadcastAPI api = pin ? PinItem(itemID, toQuery(dataFromGUI)) : UnPinItem(itemID, toQuery(dataFromGUI));
            api.Request();
            return api.Error == null;
        }

        private static NameValueCollection toQuery(PodcastAPI_ParametersData dataFromGUI)
        {
            NameValueCollection paramsToSend = HttpUtility.ParseQueryString(string.Empty);
            paramsToSend.Add("resource", dataFromGUI.resource);
            paramsToSend.Add("mediaType", dataFromGUI.mediaType.ToString());
            if (!string.IsNullOrEmpty(primaryLanguage))
            {
                paramsToSend.Add("primaryLanguage", primaryLanguage);
            }
            if (!string.IsNullOrEmpty(secondaryLanguage))
            {
                paramsToSend.Add("secondaryLanguage", secondaryLanguage);
            }
            if (!string.IsNullOrEmpty(dataFromGUI.query))
            {
                paramsToSend.Add("query", dataFromGUI.query);
            }
            // Every podcast query asks the server to leave sublists out.
            paramsToSend.Add(KEY_INCLUDE_SUBLISTS, false.ToString());
            addTilesModeToParams(paramsToSend, dataFromGUI.tilesColumnCount);
            return paramsToSend;
        }

        private static PodcastAPI navigateTo(string relativeUri, string basePath, NameValueCollection param)
        {
            // FUNCTIONALITY and GET come from the base classes; this only builds the request and
            // does not send it.
            return new PodcastAPI(GET(FUNCTIONALITY, basePath, relativeUri, param));
        }
    }
}
