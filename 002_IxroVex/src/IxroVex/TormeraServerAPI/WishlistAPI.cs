/*
 * Wraps the wishlist endpoints of the server API as static calls. Each call builds GET query
 * parameters or a POST body, wraps the base request in a WishlistAPI, runs Request and casts
 * Response to the expected type, giving null when the cast fails. Most calls use the base JSON
 * processing; createWishlist and importWishlist read only the wishlistUID field, and
 * exportWishlist reads name and content into ExportedWishlistData. On errors, HandleError picks a
 * message template registered per server error code through setErrorMessage and falls back to the
 * error description. It shows the message on the UI thread with at most one dialog open, then
 * hands over to the base handling.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Windows;
using fastJSON;
using jData;
using jData.events;
using jData.wishlist;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using TaskDialogInterop;
using UIDispatcher = BelsaTra.Utils.UIDispatcher;

namespace IxroVex.TormeraServerAPI
{
    public class WishlistAPI : TormeraServerBaseAPI
    {
        /// <summary>
        /// Fixed per request by the constructor and read by ProcessJSON to pick the parsing.
        /// </summary>
        private CustomResponse customResponse;

        /// <summary>
        /// Error.ErrorNumber is matched against these numbers by Enum.IsDefined and a cast, so each
        /// member's value selects its message template.
        /// </summary>
        public enum ServerResponseError
        {
            WishlistQuotaExceeded = 0,
            WishlistNameAlreadyInUse = 1,
            WishlistNotFound = 2,
            WishIdNotFound = 3,
            ArtistWishesQuotaExceeded = 4,
            AlbumWishesQuotaExceeded = 5,
            TrackWishesQuotaExceeded = 6,
            UnknownTargetClient = 7,
            NotAllowedWhileFulfilling = 8,
            OnlyAllowedWhileFulfilling = 9,
            FulfillmentQuotaExceeded = 10,
            NotAllowedWhileFulfillingOnAnyClient = 11
        } ;

        /// <summary>
        /// None keeps the base parsing, while the other two pull single fields out of the top-level
        /// JSON object.
        /// </summary>
        private enum CustomResponse
        {
            None,
            WishlistUid,
            WishlistContent,
        }

        /// <summary>
        /// Resource names are sent as the resource field of the requests below.
        /// </summary>
        public const string FUNCTIONALITY = "wishlist";
        public const string Resource_Wishlists = "wishlists";
        public const string Resource_Wishes = "wishes";
        private const string ResponseString_WishlistUID = "wishlistUID";
        private const string ResponseString_WishlistContent = "content";
        private const string ResponseString_WishlistName = "name";

        /// <summary>
        /// Both values are stored as empty strings instead of null.
        /// </summary>
        public class ExportedWishlistData
        {
            public ExportedWishlistData(string name, string xmlContent)
            {
                Name = name ?? String.Empty;
                XmlContent = xmlContent ?? String.Empty;
            }

            public string Name { get; private set; }

            public string XmlContent { get; private set; }
        }

        /// <summary>
        /// Shared by all instances. The static constructor adds an empty entry for every error
        /// code, so the lookup in HandleError always finds a key, and an empty template falls back
        /// to the description.
        /// </summary>
        private static Dictionary<ServerResponseError, string> errorMessages = new Dictionary<ServerResponseError, string>();

        /// <summary>
        /// Static, so it spans all instances, and it is set only around the dialog on the UI
        /// thread.
        /// </summary>
        private static bool errorMessageOnScreen = false;

        static WishlistAPI()
        {
            foreach (ServerResponseError errorType in Enum.GetValues(typeof (ServerResponseError)))
            {
                errorMessages[errorType] = string.Empty;
            }
        }

        /// <summary>
        /// Set per request. importWishlist clears it to suppress the dialog while keeping the base
        /// error handling.
        /// </summary>
        public bool displayErrorMessage = true;

        /// <summary>
        /// customResponse defaults to None, so calls that do not name it use the base parsing.
        /// </summary>
        private WishlistAPI(TormeraServerBaseAPI apiBase, CustomResponse customResponse = CustomResponse.None)
            : base(apiBase)
        {
            this.customResponse = customResponse;
        }


        protected override object ProcessJSON(string jsonString)
        {
            if (customResponse == CustomResponse.None)
            {
                return base.ProcessJSON(jsonString);
            }

            // Parse yields a dictionary only for a top-level JSON object, and anything else, or a
            // missing field, ends in the null return below. Example: {"wishlistUID":"x1"} with
            // WishlistUid returns "x1".
            var resultSet = fastJSON.JSON.Instance.Parse(jsonString) as Dictionary<string, object>;
            if (resultSet != null)
            {
                switch (customResponse)
                {
                    case CustomResponse.WishlistUid:
                        if (resultSet.ContainsKey(ResponseString_WishlistUID))
                        {
                            return resultSet[ResponseString_WishlistUID];
                        }
                        break;
                    case CustomResponse.WishlistContent:
                        if (resultSet.ContainsKey(ResponseString_WishlistName) &&
                            resultSet.ContainsKey(ResponseString_WishlistContent))
                        {
                            // Values that are not strings become null through as, and the
                            // constructor turns them into empty strings.
                            return new ExportedWishlistData(resultSet[ResponseString_WishlistName] as string,
                                resultSet[ResponseString_WishlistContent] as string);
                        }
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// The message is a composite format string, where {0} receives Error.ExceededLimit and {1}
        /// receives Error.ExceedingValue.
        /// </summary>
        public static void setErrorMessage(ServerResponseError errorType, string message)
        {
            errorMessages[errorType] = message;
        }

        protected override void HandleError(object sender, DoWorkEventArgs e)
        {
            // Only web exceptions lead to a dialog, and only with a main window present and
            // displayErrorMessage set.
            if (displayErrorMessage && Error.Exception is System.Net.WebException && Application.Current.MainWindow != null)
            {
                string message = null;
                if (Enum.IsDefined(typeof (ServerResponseError), Error.ErrorNumber))
                {
                    // Example: template "Limit {0}, got {1}" with ExceededLimit 50 and
                    // ExceedingValue 51 gives "Limit 50, got 51". Codes outside the enum skip this
                    // step.
                    message = string.Format(errorMessages[(ServerResponseError) Error.ErrorNumber], Error.ExceededLimit,
                        Error.ExceedingValue);
                }
                if (String.IsNullOrEmpty(message))
                {
                    // With an empty template or an unknown code the server's description is used,
                    // and if that is empty too, nothing is shown.
                    message = Error.Description;
                }
                if (!String.IsNullOrEmpty(message))
                {
                    // Queued on the UI dispatcher so the worker does not wait for the dialog.
                    UIDispatcher.BeginInvoke(() => showErrorMessage(message));
                }
            }

            // Runs whether or not a dialog was queued.
            base.HandleError(sender, e);
        }

        private void showErrorMessage(string message)
        {
            // A message arriving while a dialog is open is dropped, not queued.
            if (!errorMessageOnScreen)
            {
                errorMessageOnScreen = true;
                TaskDialog.Show(new TaskDialog.CombinedMainInstructionAndContent(message), TaskDialogCommonButtons.Ok,
                    VistaTaskDialogIcon.Error);
                errorMessageOnScreen = false;
            }
        }


        public static ClientResultSet getClients()
        {
            // ParseQueryString on an empty string gives an empty, writable name-value collection
            // for the query parameters.
            NameValueCollection parameters = HttpUtility.ParseQueryString(String.Empty);
            parameters.Add("resource", Resource_Wishlists);

            var api = new WishlistAPI(TormeraServerBaseAPI.GET("", "/wishlist/clients", parameters));
            api.Request();
            // Null unless Response is a ClientResultSet.
            return api.Response as ClientResultSet;
        }


        /// <summary>
        /// Sends the same resource parameter as getClients, and the result is null unless Response
        /// is a WishlistResultSet.
        /// </summary>
        public static WishlistResultSet getWishlists()
        {
            NameValueCollection parameters = HttpUtility.ParseQueryString(String.Empty);
            parameters.Add("resource", Resource_Wishlists);

            var api = new WishlistAPI(TormeraServerBaseAPI.GET("", "/wishlist/wishlists", parameters));
            api.Request();
            return api.Response as WishlistResultSet;
        }


        public static string createWishlist(string wishlistName)
        {
            var postData = new Dictionary<string, object>();
            postData[ResponseString_WishlistName] = wishlistName;
            postData["resource"] = Resource_Wishlists;

            // WishlistUid parsing makes Response the new wishlist's UID taken from wishlistUID, or
            // null when that field is missing.
            var api = new WishlistAPI(TormeraServerBaseAPI.POST("", "/wishlist/new", postData, false),
                CustomResponse.WishlistUid);
            api.Request();
            return api.Response as string;
        }


        public static void deleteWishlist(string wishlistUid)
        {
            var postData = new Dictionary<string, object>();
            postData["resource"] = Resource_Wishlists;

            // The UID is placed into the path by String.Format as given.
            var api = new WishlistAPI(TormeraServerBaseAPI.POST("", String.Format("/wishlist/{0}/delete", wishlistUid),
                postData, false));
            api.Request();
        }


        public static void renameWishlist(string wishlistUid, string newName)
        {
            var postData = new Dictionary<string, object>();
            // Rename reuses the name field that create and import send.
            postData[ResponseString_WishlistName] = newName;
            postData["resource"] = Resource_Wishlists;

            var api = new WishlistAPI(TormeraServerBaseAPI.POST("", String.Format("/wishlist/{0}/rename", wishlistUid),
                postData, false));
            api.Request();
        }


        /// <summary>
        /// Returns null after an error, and an empty string when the call succeeded but no UID came
        /// back. disableErrorMessageBox only hides the dialog.
        /// </summary>
        public static string importWishlist(string wishlistName, string fileContent, bool disableErrorMessageBox)
        {
            var postData = new Dictionary<string, object>();
            postData[ResponseString_WishlistName] = wishlistName;
            postData[ResponseString_WishlistContent] = fileContent;
            postData["resource"] = Resource_Wishlists;

            var api = new WishlistAPI(TormeraServerBaseAPI.POST("", "/wishlist/import", postData, false),
                CustomResponse.WishlistUid);
            if (disableErrorMessageBox)
            {
                api.displayErrorMessage = false;
            }
            api.Request();
            if (api.Error != null)
            {
                return null;
                
            }
            // Reads as (Response as string) ?? String.Empty.
            return api.Response as string ?? String.Empty;
        }


        public static ExportedWishlistData exportWishlist(string wishlistUid, List<string> wishesUids)
        {
            var postData = new Dictionary<string, object>();
            // With wishesUids null the body is empty and carries no resource field.
            if (wishesUids != null)
            {
                postData["wishUID"] = wishesUids;
                postData["resource"] = Resource_Wishlists;
            }

            var api =
                new WishlistAPI(
                    TormeraServerBaseAPI.POST("", String.Format("/wishlist/{0}/export", wishlistUid), postData,
                        false), CustomResponse.WishlistContent);
            api.Request();
            // Null when ProcessJSON did not find both name and content.
            return api.Response as ExportedWishlistData;
        }


        public static WishesResultSet getWishes(string wishlistUid, string targetClient)
        {
            NameValueCollection parameters = HttpUtility.ParseQueryString(String.Empty);
            parameters.Add("resource", Resource_Wishes);
            parameters.Add("target", targetClient);
            // withWishlist is sent as false with every request.
            parameters.Add("withWishlist", "false");

            var api =
                new WishlistAPI(TormeraServerBaseAPI.GET("", "/wishlist/" + wishlistUid + "/wishes", parameters));
            api.Request();
            return api.Response as WishesResultSet;
        }


        public static bool addWishes(string wishlistUid, List<string> wishesUids)
        {
            // A null or empty list sends nothing and returns false.
            if (wishesUids != null && wishesUids.Count > 0)
            {
                var postData = new Dictionary<string, object>();
                postData["wishUID"] = wishesUids;
                postData["resource"] = Resource_Wishes;

                var api =
                    new WishlistAPI(TormeraServerBaseAPI.POST("", "/wishlist/" + wishlistUid + "/wishes/add", postData,
                        false));
                api.Request();
                // True exactly when the request left no Error.
                return api.Error == null;
            }
            return false;
        }


        public static void removeWishes(string wishlistUid, List<string> wishesUids)
        {
            // A null or empty list sends no request.
            if (wishesUids != null && wishesUids.Count > 0)
            {
                var postData = new Dictionary<string, object>();
                postData["wishUID"] = wishesUids;
                postData["resource"] = Resource_Wishes;

                var api =
                    new WishlistAPI(TormeraServerBaseAPI.POST("", "/wishlist/" + wishlistUid + "/wishes/remove",
                        postData, false));
                api.Request();
            }
        }


        public static bool startFulfilling(object jobData, string wishlistUid, string targetClient)
        {
            var postData = new Dictionary<string, object>();
            postData["fulfillmentJob"] = jobData;
            // The local current time is passed through getExpectedFormatUTC.
            postData["time"] = TormeraServerBaseAPI.getExpectedFormatUTC(DateTime.Now);

            var api =
                new WishlistAPI(
                    TormeraServerBaseAPI.POST("", String.Format("/wishlist/{0}/{1}/start", wishlistUid, targetClient),
                        postData, false));
            api.serializeNullValues = false;
            api.Request();
            return api.Error == null;
        }


        public static bool stopFulfilling(bool finishRecordingsFirst, string wishlistUid, string targetClient)
        {
            var postData = new Dictionary<string, object>();
            // finishRecordingsFirst true sends kind "finishRecordings", and false sends "stopNow".
            postData["kind"] = finishRecordingsFirst ? "finishRecordings" : "stopNow";

            var api =
                new WishlistAPI(
                    TormeraServerBaseAPI.POST("", String.Format("/wishlist/{0}/{1}/stop", wishlistUid, targetClient),
                        postData, false));
            api.Request();
            return api.Error == null;
        }

        public static void resetFulfillmentState(string wishlistUid, string targetClient)
        {
            // This request sends null as its post data.
            var api =
                new WishlistAPI(
                    TormeraServerBaseAPI.POST("",
                        String.Format("/wishlist/{0}/{1}/resetFulfillmentState", wishlistUid, targetClient), null, false));
            api.Request();
        }

        public static void refreshResultingTracks(string wishlistUid, string targetClient)
        {

            var postData = new Dictionary<string, object>();
            postData["target"] = targetClient;

            // Only {0} appears in the format string, so targetClient reaches the server solely
            // through the target field in the body.
            var api =
                new WishlistAPI(
                    TormeraServerBaseAPI.POST("",
                        String.Format("/wishlist/{0}/refreshResultingTracks", wishlistUid, targetClient), postData, false));
            api.Request();
        }


        public const string AV_Audio = "audio";
        public const string AV_Video = "video";

        // job limits
        public const string JobLimit_FilesCount = "numFilesAdded";
        public const string JobLimit_DataAmount = "sizeOfFilesAdded";
        public const string JobLimit_EndTime = "endTime";

        // artist wishes strategy
        public const string ArtistWishesStrategy_TopHits = "tophits";
        public const string ArtistWishesStrategy_WellKnown = "wellknown";
        public const string ArtistWishesStrategy_Discography = "discography";
        public const string ArtistWishesStrategy_All = "all";

        // counting type
        public const string Counting_MusicCollection = "collectionCounts";
        public const string Counting_FulfillmentSession = "fulfillmentSession";
    }
}
