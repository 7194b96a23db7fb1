/*
 * Builds browse, search, refresh and episode-list requests for the TV programs view.
 * paramsToNameValueCollection turns a TVProgramsAPI_ParametersData object from the GUI into query
 * parameters. navigateTo combines those parameters with a base path and a relative URI into a GET
 * request wrapped in a TVProgramsAPI. The factory methods return that object without calling
 * Request, and refresh also marks it as a refresh request.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace IxroVex.TormeraServerAPI
{
    public class TVProgramsAPI_ParametersData
    {
        public bool useLeftFilterData;
        public TVPrograms.LeftViewFilterType leftFilterType;
        public TVPrograms.ItemsOrderType itemsOrderType;

        /// <summary>
        /// These strings are sent as leftSideMode and read back by convertFilterStringToType, so
        /// both converters must use the same set.
        /// </summary>
        private const string FILTERTYPE_CHANNEL = "channelName";
        private const string FILTERTYPE_GENRE = "genreName";
        private const string FILTERTYPE_DATE = "date";

        public string query
        {
            get;
            set;
        }

        public string basePath = string.Empty;
        public List<string> leftSelection = new List<string>();
        /// <summary>
        /// Defaults sent when the GUI leaves them unchanged: minDuration 5 and one tile column.
        /// </summary>
        public int minDuration = 5;
        public int tilesColumnCount = 1;
        public string resource = TVProgramsAPI.ResourceName;

        /// <summary>
        /// Any enum value not listed falls back to "channelName".
        /// </summary>
        public static string convertFilterTypeToString(TVPrograms.LeftViewFilterType filterType)
        {
            switch (filterType)
            {
                case TVPrograms.LeftViewFilterType.Channels:
                    return FILTERTYPE_CHANNEL;
                case TVPrograms.LeftViewFilterType.Genres:
                    return FILTERTYPE_GENRE;
                case TVPrograms.LeftViewFilterType.Time:
                    return FILTERTYPE_DATE;
            }
            return FILTERTYPE_CHANNEL;
        }

        /// <summary>
        /// Unknown text gives null rather than a default; text must not be null, because CompareTo
        /// is called on it.
        /// </summary>
        public static TVPrograms.LeftViewFilterType? convertFilterStringToType(string text)
        {
            if (text.CompareTo(FILTERTYPE_DATE) == 0)
            {
                return TVPrograms.LeftViewFilterType.Time;
            }
            else if (text.CompareTo(FILTERTYPE_GENRE) == 0)
            {
                return TVPrograms.LeftViewFilterType.Genres;
            }
            else if (text.CompareTo(FILTERTYPE_CHANNEL) == 0)
            {
                return TVPrograms.LeftViewFilterType.Channels;
            }
            return null;
        }
    }

    public class TVProgramsAPI : BroadcastAPI
    {
        public static string ResourceName = "tvtab";
        /// <summary>
        /// Static, so it is shared by all instances; every constructor call resets it to false, and
        /// paramsToNameValueCollection sends whatever value it holds.
        /// </summary>
        static bool includeSublists = false;

        private TVProgramsAPI(TormeraServerBaseAPI apiBase) :
            base(apiBase)
        {
            includeSublists = false;
        }

        public static TVProgramsAPI navigateHome(TVProgramsAPI_ParametersData dataFromGUI)
        {
            return TVProgramsAPI.navigateTo("/broadcast/tv/browse/HomeView/", dataFromGUI);
        }

        public static TVProgramsAPI navigateBack(TVProgramsAPI_ParametersData dataFromGUI)
        {
            return TVProgramsAPI.navigateTo("/broadcast/common/back/", dataFromGUI);
        }

        public static TVProgramsAPI navigate(string relativeUri, TVProgramsAPI_ParametersData dataFromGUI)
        {
            return TVProgramsAPI.navigateTo(relativeUri, dataFromGUI);
        }

        public static TVProgramsAPI refresh(TVProgramsAPI_ParametersData dataFromGUI)
        {
            TVProgramsAPI api = TVProgramsAPI.navigateTo("/broadcast/tv/browse/refresh/", dataFromGUI);
            // RequestType is set after construction and before any Request, so the caller receives
            // an object already marked as a refresh.
            api.RequestType = BroadcastAPI.eRequestType.refreshRequest;
            return api;
        }

        public static TVProgramsAPI search(string searchText, TVProgramsAPI_ParametersData dataFromGUI)
        {
            // searchText goes only to the user-data event; the text the server searches for comes
            // from dataFromGUI.query.
            UserDataEvents.TVPrograms_Search(searchText);
            return TVProgramsAPI.navigateTo("/broadcast/tv/browse/HomeView/SearchView/", dataFromGUI);
        }

        public static TVProgramsAPI programEpisodeList(string programUID, TVProgramsAPI_ParametersData dataFromGUI)
        {
            // Changes the caller's object: resource becomes "tvtabsublist" and stays that way for
            // later calls made with the same object.
            dataFromGUI.resource = ResourceName + "sublist";
            NameValueCollection paramsToSend = TVProgramsAPI.paramsToNameValueCollection(dataFromGUI);
            paramsToSend.Add("programUID", programUID);
            // The episode path goes in as basePath with a null relative URI, so
            // dataFromGUI.basePath is not used here.
            return TVProgramsAPI.navigateTo(null, "/broadcast/tv/ProgramEpisodeList/", paramsToSend);
        }

        private static NameValueCollection paramsToNameValueCollection(TVProgramsAPI_ParametersData dataFromGUI)
        {
            NameValueCollection paramsToSend = HttpUtility.ParseQueryString(string.Empty);
            paramsToSend.Add("resource", dataFromGUI.resource);
            // Example: Genres with selection ["a","b"] adds leftSideMode=genreName and
            // leftSideItems=a,b, while an empty selection sends only the mode.
            if (dataFromGUI.useLeftFilterData)
            {
                paramsToSend.Add("leftSideMode", TVProgramsAPI_ParametersData.convertFilterTypeToString(dataFromGUI.leftFilterType));
                if (dataFromGUI.leftSelection.Count > 0)
                {
                    paramsToSend.Add("leftSideItems", string.Join(",", dataFromGUI.leftSelection.ToArray()));
                }
            }
            string orderBy;
            switch (dataFromGUI.itemsOrderType)
            {
                // ranking and any unlisted value both sort by RANK.
                case TVPrograms.ItemsOrderType.ranking:
                default:
                    orderBy = "RANK";
                    break;
                case TVPrograms.ItemsOrderType.broadcastName:
                    orderBy = "NAME";
                    break;
                case TVPrograms.ItemsOrderType.date:
                    orderBy = "DATE";
                    break;
            }
            paramsToSend.Add("orderBy", orderBy);
            paramsToSend.Add("minDuration", dataFromGUI.minDuration.ToString());
            if (!string.IsNullOrEmpty(dataFromGUI.query))
            {
                // A null or empty query adds no query key at all.
                paramsToSend.Add("query", HttpUtility.UrlEncode(dataFromGUI.query));
            }
            paramsToSend.Add(KEY_INCLUDE_SUBLISTS, includeSublists.ToString());
            TormeraServerBaseAPI.addTilesModeToParams(paramsToSend, dataFromGUI.tilesColumnCount);
            return paramsToSend;
        }

        private static TVProgramsAPI navigateTo(string relativeUri, string basePath, NameValueCollection param)
        {
            return new TVProgramsAPI(TormeraServerBaseAPI.GET(string.Empty, basePath, relativeUri, param));
        }

        private static TVProgramsAPI navigateTo(string relativeUri, TVProgramsAPI_ParametersData dataFromGUI)
        {
             // The GUI's basePath and the given relative URI go to GET together; navigateHome,
             // navigateBack, refresh and search each pass a fixed relative URI.
             return TVProgramsAPI.navigateTo(relativeUri, dataFromGUI.basePath, paramsToNameValueCollection(dataFromGUI));
        }
    }
}
