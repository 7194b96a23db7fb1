/*
 * Builds request objects for the server's common broadcast endpoints: navigation, item state,
 * favourites, blacklist, pinning and playback control. Most static methods put together a path and
 * query or form parameters, pass them to TormeraServerBaseAPI.GET or POST_WithNameValueCollection,
 * and wrap the result in a new BroadcastAPI without sending it, so the caller must call Request.
 * updateItemDataState and setFavoriteStatus are the exceptions and send their request at once.
 * When a reply arrives, ProcessJSON picks a parser from RequestType. HandleError shows selected
 * server error texts before handing the error to the base class.
 */
using jData.broadcast.radio;
using System.Net;
using System.Web;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System;
using BelsaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace IxroVex.TormeraServerAPI
{
   
    /// <summary>
    /// common broadcast REST-API
    /// </summary>
    public class BroadcastAPI : TormeraServerBaseAPI
    {


        /// <summary>
        /// Passed as the functionality argument to every GET and POST_WithNameValueCollection call
        /// in this class; setFavoriteStatus passes an empty string instead.
        /// </summary>
        public static string FUNCTIONALITY = "broadcast";


        #region public members

        public static string KEY_INCLUDE_SUBLISTS = "includeSublists";
        

        #endregion

        /// <summary>
        /// updateItemDataState sends each member's name exactly as ToString gives it, as new_state,
        /// e.g. play_and_record is sent as "play_and_record", so renaming a member changes the
        /// value on the wire.
        /// </summary>
        public enum ItemDataState { buffering, play, record, play_and_record, error, stop, download_finished}

        /// <summary>
        /// Member names are sent as targetList to the unfavor endpoint, e.g. otherThanCurrent as
        /// "otherThanCurrent"; the enum is private, so only the four public delete wrappers choose
        /// a value.
        /// </summary>
        private enum eDeleteFavOption { active, current, otherThanCurrent, allWithSiblings }

        /// <summary>
        /// a different "request-type" for broadcast web api requests
        /// </summary>
        public enum eRequestType { normalRequest, countRequest, refreshRequest, manualAddStationRequest }

        /// <summary>
        /// owns the different type of broadcast request we want to make
        /// </summary>
        /// <remarks>this information is used in ProcessJSON later on</remarks>
        public eRequestType RequestType { get; protected set; }


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="apiBase"></param>
        protected BroadcastAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {
            // Every instance starts as normalRequest, so ProcessJSON falls through to the base
            // parser unless a subclass changes it through the protected setter.
            RequestType = eRequestType.normalRequest;
        }


        #region base class overwrites

        protected override void HandleError(object sender, DoWorkEventArgs e)
        {
            // Only HTTP 400 replies that came as a WebException and carry server error number 25,
            // 26 or 110 show a message; every other error goes straight to the base handler.
            if ((Error.Exception is WebException) && (Error.HttpStatusCode == HttpStatusCode.BadRequest))
            {
                if ((Error.ErrorNumber == 25) || (Error.ErrorNumber == 26) || (Error.ErrorNumber == 110))
                {
                    if (!String.IsNullOrEmpty(Error.Description))
                    {
                        // BeginInvoke queues the message box on the UI dispatcher instead of
                        // showing it from the worker's error path; an empty description shows no
                        // box at all.
                        UIDispatcher.BeginInvoke(() => { MessageBox.Show(Error.Description); });
                    }
                }
            }


            // Runs in every case, including after a message box was queued, so the base class
            // still processes the error.
            base.HandleError(sender, e);
        }
        #endregion

        /// <summary>
        /// Navigate in the given basepath + navigation-url with given query-parameters
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="navigationUrl"></param>
        /// <param name="queryParams"></param>
        public static BroadcastAPI Navigate(string baseUrl, string navigationUrl, NameValueCollection queryParams)
        {
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, baseUrl, navigationUrl, queryParams);
            return new BroadcastAPI(baseApi);
        }


        /// <summary>
        /// Navigate back with given query-parameters
        /// </summary>
        /// <param name="queryParams"></param>
        public static BroadcastAPI Back(NameValueCollection queryParams)
        {
            // Uses a fixed path with no navigation part, so only the query parameters vary between
            // calls.
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/back", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI RequestItemDisplayView(string basePath, string uid, NameValueCollection queryParams)
        {
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, basePath, uid, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI AddStationLRU(string uid, NameValueCollection queryParams)
        {
            // Targets the same update_state path as updateItemDataState, but sends only the
            // caller's parameters and leaves sending to the caller.
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "/broadcast/common/update_state/" + uid, null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        /// <summary>
        /// The request is sent at once; neither its response nor its Error is returned to the
        /// caller.
        /// </summary>
        public static void updateItemDataState( string uid, ItemDataState state, bool isFromWishlistEvent=false)
        {
            NameValueCollection nvp = HttpUtility.ParseQueryString(String.Empty);            
            nvp.Add("new_state", state.ToString());
            // wishlist=1 is added only for wishlist events; otherwise the parameter is left out
            // rather than sent as 0.
            if( isFromWishlistEvent == true )
            {
                nvp.Add("wishlist", "1");
            }
            
            BroadcastAPI request = new BroadcastAPI(TormeraServerBaseAPI.GET(FUNCTIONALITY, "/broadcast/common/update_state/" + uid, null, nvp));
            request.Request();
        }
        /// <summary>
        /// add radio station id's to active favorites
        /// </summary>
        /// <param name="itemIDS"></param>
        /// <param name="queryParams"></param>
        /// <returns></returns>
        public static BroadcastAPI AddStreamIDsToActiveFavList(List<int> itemIDS, NameValueCollection queryParams)
        {
            // A null collection is replaced by a new empty one. A collection from the caller is
            // changed in place and keeps the added items entry, and if it already holds items,
            // NameValueCollection.Add joins both values with a comma.
            if (queryParams == null)
                queryParams = HttpUtility.ParseQueryString(String.Empty);

            // For itemIDS [3, 17, 42] this yields "3,17,42"; an empty list yields an empty string,
            // and a null list makes Select throw.
            string items = String.Join(",", itemIDS.Select(itemID => itemID.ToString()) .ToArray());
            queryParams.Add("items", items);

            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/common/favor", queryParams);
            return new BroadcastAPI(baseApi);
        }

        /// <summary>
        /// Shared body of the four public delete wrappers below, which differ only in targetList,
        /// e.g. DeleteStreamIDsFromOtherThanList sends targetList=otherThanCurrent to
        /// broadcast/common/unfavor.
        /// </summary>
        static BroadcastAPI DeleteStreamIDsFromList(List<int> itemIDS, NameValueCollection queryParams, eDeleteFavOption delOption)
        {
            if (queryParams == null)
                queryParams = HttpUtility.ParseQueryString(String.Empty);

            string items = String.Join(",", itemIDS.Select(itemID => itemID.ToString()) .ToArray());
            queryParams.Add("items", items);
            queryParams.Add("targetList", delOption.ToString());

            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/common/unfavor", queryParams);
            return new BroadcastAPI(baseApi);
        }
        public static BroadcastAPI DeleteStreamIDsFromActiveFavList(List<int> itemIDS, NameValueCollection queryParams)
        {
            return DeleteStreamIDsFromList(itemIDS, queryParams, eDeleteFavOption.active);
        }

        public static BroadcastAPI DeleteStreamIDsFromOtherThanList(List<int> itemIDS, NameValueCollection queryParams)
        {
            return DeleteStreamIDsFromList(itemIDS, queryParams, eDeleteFavOption.otherThanCurrent);
        }

        public static BroadcastAPI DeleteStreamIDsFromCurrentList(List<int> itemIDS, NameValueCollection queryParams)
        {
            return DeleteStreamIDsFromList(itemIDS, queryParams, eDeleteFavOption.current);
        }

        public static BroadcastAPI DeleteStreamIDsFromAllList(List<int> itemIDS, NameValueCollection queryParams)
        {
            return DeleteStreamIDsFromList(itemIDS, queryParams, eDeleteFavOption.allWithSiblings);
        }

        /// <summary>
        /// Unlike the other favourite methods, this one posts a dictionary, sends it synchronously
        /// and reports the outcome as a bool: true exactly when Request left Error null.
        /// </summary>
        public static bool setFavoriteStatus(TormeraServerBaseAPI.ResourceType resourceType, IEnumerable<int> itemIDList, bool favorState, bool? subscribeState = null)
        {
            // favorState alone picks the endpoint, so the same item list is either favored or
            // unfavored.
            string actionUrl = favorState ? "/broadcast/common/favor" : "/broadcast/common/unfavor";

            Dictionary<string, object> postParams = new Dictionary<string, object>();

            postParams["resource"] = TormeraServerBaseAPI.getResourceString(resourceType);
            postParams["items"] = String.Join(",", itemIDList.Select(itemID => itemID.ToString()).ToArray());

            // subscribe is sent only when subscribeState has a value, as "1" or "0"; null leaves
            // the key out.
            if (subscribeState.HasValue)
            {
                postParams["subscribe"] = subscribeState.Value ? "1" : "0";
            }

            // Uses an empty functionality instead of FUNCTIONALITY and carries the resource string
            // from getResourceString in the body.
            var request = new BroadcastAPI(TormeraServerBaseAPI.POST(String.Empty, actionUrl, postParams, false));
            request.Request();

            return (request.Error == null);
        }


        /// <summary>
        /// add radio station id's to blacklist
        /// </summary>
        /// <param name="itemIDS"></param>
        /// <param name="queryParams"></param>
        /// <returns></returns>
        public static BroadcastAPI AddStreamIDsBlacklist(List<int> itemIDS, NameValueCollection queryParams)
        {
            if (queryParams == null)
                queryParams = HttpUtility.ParseQueryString(String.Empty);

            // Joins ids as in AddStreamIDsToActiveFavList, e.g. [5, 9] becomes "5,9", and changes
            // a caller's collection in place the same way.
            string items = String.Join(",", itemIDS.Select(itemID => itemID.ToString()) .ToArray());
            queryParams.Add("items", items);

            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/common/blacklist", queryParams);
            return new BroadcastAPI(baseApi);
        }

        /// <summary>
        /// remove radio station id's from blacklist
        /// </summary>
        /// <param name="itemIDS"></param>
        /// <param name="queryParams"></param>
        /// <returns></returns>
        public static BroadcastAPI RemoveStreamIDsBlacklist(List<int> itemIDS, NameValueCollection queryParams)
        {
            if (queryParams == null)
                queryParams = HttpUtility.ParseQueryString(String.Empty);

            // Same list handling as AddStreamIDsBlacklist; only the endpoint differs.
            string items = String.Join(",", itemIDS.Select(itemID => itemID.ToString()) .ToArray());
            queryParams.Add("items", items);

            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST_WithNameValueCollection(FUNCTIONALITY, "broadcast/common/unblacklist", queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI UnPinItem(int? itemId, NameValueCollection queryParams)
        {
            // A null itemId leaves the item part out; otherwise the id is formatted, e.g. 42
            // becomes "42".
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/unpin/",itemId != null ? String.Format("{0}",itemId) : null , queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI PinItem(int? itemId, NameValueCollection queryParams)
        {
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/pin/", itemId != null ? String.Format("{0}", itemId) : null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI PauseResouce(string resource)
        {
            // Each playback control sends only the resource name; pause and resume sit directly
            // under broadcast, while next and previous sit under broadcast/common.
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/pause", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI ResumeResouce(string resource)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/resume", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI Next(string resource)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/next", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI Previous(string resource)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/previous", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        public static BroadcastAPI Spawn(string resource, string spawnOriginResource)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("resource", resource);
            // Spawn is the only control that sends a second resource, the one the new view is
            // spawned from.
            queryParams.Add("spawnOriginResource", spawnOriginResource);
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, "broadcast/common/spawnView", null, queryParams);
            return new BroadcastAPI(baseApi);
        }

        /// <summary>
        /// OVERWRITE
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        protected override object ProcessJSON(string jsonString)
        {
            // countRequest gets a typed StreamCount, manualAddStationRequest gets the untyped tree
            // from Parse, and normalRequest and refreshRequest go to the base parser.
            switch (RequestType)
            {
                case eRequestType.countRequest:
                    return fastJSON.JSON.Instance.ToObject<StreamCount>(jsonString);
                case eRequestType.manualAddStationRequest:
                    return fastJSON.JSON.Instance.Parse(jsonString);

                default:
                    return base.ProcessJSON(jsonString);
            }
        }

    }
}
