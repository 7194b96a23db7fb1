/*
 * Wraps the server's broadcastdisplay endpoints: setting the favourite state of a display
 * resource, and building a request for the item now playing in a given broadcast. setFavoredStatus
 * sends a GET at once and returns whether it succeeded, while requestNewLivingItemData returns an
 * unsent POST that the caller must send. setFavoredStatusMOP uses the music organizer resource and
 * favors it when the given item is not yet favored.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using log4net;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// common broadcast REST-API
    /// </summary>
    public class BroadcastDisplayAPI : TormeraServerBaseAPI
    {
        /// <summary>
        /// Private, so instances come only from the static methods below.
        /// </summary>
        private BroadcastDisplayAPI(TormeraServerBaseAPI apiBase) : base(apiBase) { }

        #region public members
        public static string FUNCTIONALITY = "broadcastdisplay";

        /// <summary>
        /// Resource names sent as the resource parameter; setFavoredStatusMOP uses
        /// RESOURCE_MUSICORGANIZER.
        /// </summary>
        public static string RESOURCE_ITEMDISPLAY           = "ItemDisplay";
        public static string RESOURCE_CURRENTPLAYINGITEM    = "CurrentPlayingItem";
        public static string RESOURCE_MUSICORGANIZER        = "MusicOrganizer";


        #endregion

        #region private members

        private static HashSet<string> registeredListeners = new HashSet<string>();

        #endregion



        #region private methods
        private static void requestNewLivingItemDataMOP(LivingItemDisplayData newItem, string resourceString)
        {}
        #endregion

        #region public methods
        public static void setFavoredStatusMOP(LivingItemDisplayData newItem)
        {
            requestNewLivingItemDataMOP(newItem, BroadcastDisplayAPI.RESOURCE_MUSICORGANIZER);


            // This path only favors: an item that is already favored causes no request, and
            // nothing here unfavors.
            if (!newItem.IsFavored)
            {
                setFavoredStatus(BroadcastDisplayAPI.RESOURCE_MUSICORGANIZER, true, null);
            }
        }

        public static bool setFavoredStatus(string resource, bool favorState, bool? subscribeState)
        {
            string actionUrl = favorState ? "/broadcastdisplay/favor" : "/broadcastdisplay/unfavor";

            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);

            queryParams.Add("resource", resource);

            if (subscribeState.HasValue)
            {
                // The indexer sets subscribe to "1" or "0" only when a value is given; null leaves
                // the key out.
                queryParams["subscribe"] = subscribeState.Value ? "1" : "0";
            }

            // GET with an empty functionality, sent synchronously; the result is true when Error
            // stayed null.
            BroadcastDisplayAPI request = new BroadcastDisplayAPI(TormeraServerBaseAPI.GET(String.Empty, actionUrl, queryParams));
            request.Request();
            
            return (request.Error == null);
        }

        /// <summary>
        /// request object for "now playing" radio statio
        /// </summary>
        /// <param name="broadcastUId">broadcast-uid</param>
        /// <returns></returns>
        public static BroadcastDisplayAPI requestNewLivingItemData(string broadcastUId, string resourceString)
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams["resource"] = resourceString;

            // The uid becomes a path segment, e.g. uid abc gives
            // broadcastdisplay/abc/getLivingItem, and the resource travels in the POST body.
            return new BroadcastDisplayAPI(TormeraServerBaseAPI.POST(FUNCTIONALITY, "broadcastdisplay/" + broadcastUId + "/getLivingItem" , postParams, false));
        }
        #endregion
    }

}
