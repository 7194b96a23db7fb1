using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Radio-only REST-API: the named favorite lists and stations the user adds by hand.
    /// </summary>
    public class RadioAPI : BroadcastAPI
    {
        private RadioAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {
        }

        /// <summary>
        /// Renames a favorite list; the reply is the favorite list view.
        /// </summary>
        public static RadioAPI RenameFavoriteList(string oldName, string newName, NameValueCollection queryParams)
        {
            NameValueCollection form = withName(queryParams, oldName);
            form.Add("newName", newName);
            return new RadioAPI(POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/radio/favlists/rename", form));
        }

        public static RadioAPI CreateFavoriteList(string name, NameValueCollection queryParams)
        {
            return new RadioAPI(POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/radio/favlists/new", withName(queryParams, name)));
        }

        /// <summary>
        /// Makes the list the one new favorites go to.
        /// </summary>
        public static RadioAPI ActivateFavoriteList(string name, NameValueCollection queryParams)
        {
            return new RadioAPI(POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/radio/favlists/activate", withName(queryParams, name)));
        }

        public static RadioAPI DeleteFavoriteList(string name, NameValueCollection queryParams)
        {
            return new RadioAPI(POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/radio/favlists/delete", withName(queryParams, name)));
        }

        /// <summary>
        /// Adds a station given by its parameters to the favorites; the reply is the raw object
        /// holding the new "streamUID".
        /// </summary>
        public static RadioAPI ManualAddFavStation(Dictionary<string, object> stationParams)
        {
            RadioAPI api = new RadioAPI(POST(FUNCTIONALITY, "broadcast/radio/addstation", stationParams, false));
            api.RequestType = eRequestType.manualAddStationRequest;
            return api;
        }

        private static NameValueCollection withName(NameValueCollection queryParams, string name)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(string.Empty);
            if (queryParams != null)
            {
                form.Add(queryParams);
            }
            form.Add("name", name);
            return form;
        }
    }
}
