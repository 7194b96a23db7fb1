/*
 * Wraps the server's session endpoints: it creates, updates, deletes and pings a session, reports
 * ping timings and announces client capabilities. Each public static method builds a parameter
 * set, gets a request object from the base class POST or GET helper, wraps it in a private
 * SessionAPI and calls Request. Only createSession sets ExpectedResponseType. That makes the
 * ProcessJSON override parse the reply into NewSessionResponseData, while every other call uses
 * the base parser. Failures are read from Error, where the HTTP status and the server's
 * ErrorNumber together choose a result value.
 */
using fastJSON;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Web;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Skin identity sent as the "skin" parameter by both createSession and updateCurrentSession.
    /// </summary>
    public class SessionSkinData
    {
        public string iconset;
        public string name;

        public SessionSkinData(string iconset, string name)
        {
            this.iconset = iconset;
            this.name = name;
        }
    }

    /// <summary>
    /// Fields shared by session creation and session update; updateCurrentSession sends exactly
    /// these three.
    /// </summary>
    public class SessionUpdateData
    {
        public string user_uuid;
        public string machine_uuid;
        public SessionSkinData skin;
    }

    /// <summary>
    /// Full input of createSession. Like need_authtoken, authtoken is never added to the parameters
    /// there, and old_session_id and keep_data go out only together.
    /// </summary>
    public class SessionRequestData : SessionUpdateData
    {
        public string username = string.Empty;
        public string password = string.Empty;
        public string authtoken = string.Empty;
        public bool need_authtoken;     //not sent
        public string tormera_kind = string.Empty;
        public string tormera_version = string.Empty;
        public string language = string.Empty;
        public string old_session_id = string.Empty;
        public bool keep_data;

        public string time = string.Empty;
    }

    public class FacebookData
    {
        public bool permanent;
        public string name;
    }

    public class SessionLicense
    {
        public string type;
        public bool enabled;
        public string licensekey;
    }

    public class EllemexToken
    {
        public string token;
    }

    /// <summary>
    /// Reply of session/new, filled by fastJSON in ProcessJSON by matching these field names to the
    /// JSON keys.
    /// </summary>
    public class NewSessionResponseData
    {
        public string session_id;
        public string authtoken;
        public int timeout;
        public string jid;
        public FacebookData facebook;
        public List<SessionLicense> licenses;
        public EllemexToken ellemex;
    }

    public class SessionAPI : TormeraServerBaseAPI
    {
        #region public methods

        public enum InitSessionResponseType
        {
            Ok,
            NeitherUserUuidNorMachineUuidIsSet,
            ClientUuidIsSet,
            JidIsSet,
            AuthenticationFailure,
            HttpsRequired,
            UnknownError
        }

        /// <summary>
        /// Returns the new session data on success and null on any error; responseType is assigned
        /// on every path, so its incoming value never survives.
        /// </summary>
        public static NewSessionResponseData createSession(SessionRequestData requestData, ref InitSessionResponseType responseType)
        {
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend.Add("username", requestData.username);
            paramsToSend.Add("password", requestData.password);
            paramsToSend.Add("tormera_kind", requestData.tormera_kind);
            paramsToSend.Add("tormera_version", requestData.tormera_version);
            paramsToSend.Add("user_uuid", requestData.user_uuid);
            paramsToSend.Add("machine_uuid", requestData.machine_uuid);
            // keep_data is tied to old_session_id: a null or empty old_session_id leaves both keys
            // out of the request.
            if (!string.IsNullOrEmpty(requestData.old_session_id))
            {
                paramsToSend.Add("old_session_id", requestData.old_session_id);
                paramsToSend.Add("keep_data", requestData.keep_data);
            }
            paramsToSend.Add("language", requestData.language);
            paramsToSend.Add("skin", requestData.skin);
            paramsToSend.Add("time", requestData.time);

            // Setting ExpectedResponseType before Request makes ProcessJSON return a
            // NewSessionResponseData, which the cast below depends on.
            SessionAPI api = new SessionAPI(POST(string.Empty, "session/new", paramsToSend, false)) { ExpectedResponseType = ResponseType.NewSession };
            api.Request();

            if (api.Error == null)
            {
                responseType = InitSessionResponseType.Ok;
                return api.Response as NewSessionResponseData;
            }

            // Starting from UnknownError means any status or error number not matched below keeps
            // it; for example, a 400 with ErrorNumber 13 ends as UnknownError.
            responseType = InitSessionResponseType.UnknownError;
            // Only WebException failures are mapped; any other exception keeps UnknownError and
            // returns null.
            if (api.Error.Exception is WebException)
            {
                switch (api.Error.HttpStatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        // Example: a 400 with ErrorNumber 12 gives ClientUuidIsSet, and a 400 with
                        // 14 gives JidIsSet.
                        switch (api.Error.ErrorNumber)
                        {
                            case 11:
                                responseType = InitSessionResponseType.NeitherUserUuidNorMachineUuidIsSet;
                                break;
                            case 12:
                                responseType = InitSessionResponseType.ClientUuidIsSet;
                                break;
                            case 14:
                                responseType = InitSessionResponseType.JidIsSet;
                                break;
                        }
                        break;
                    case HttpStatusCode.Unauthorized:
                        switch (api.Error.ErrorNumber)
                        {
                            case 7:
                                responseType = InitSessionResponseType.AuthenticationFailure;
                                break;
                        }
                        break;
                    case HttpStatusCode.Forbidden:
                        // Forbidden maps to HttpsRequired only with error number 5; any other
                        // number stays UnknownError.
                        if (api.Error.ErrorNumber == 5)
                        {
                            responseType = InitSessionResponseType.HttpsRequired;
                        }
                        break;
                }
            }

            return null;
        }

        public static void updateCurrentSession(SessionUpdateData requestData)
        {
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend.Add("user_uuid", requestData.user_uuid);
            paramsToSend.Add("machine_uuid", requestData.machine_uuid);
            paramsToSend.Add("skin", requestData.skin);

            SessionAPI api = new SessionAPI(POST(string.Empty, "session/update", paramsToSend, false));

            api.Request();
        }

        /// <summary>
        /// The stored session id is cleared after the request whatever its outcome, since Error is
        /// not checked here.
        /// </summary>
        public static void deleteCurrentSession()
        {
            SessionAPI api = new SessionAPI(POST(string.Empty, "session/delete", null, false));

            api.Request();

            TormeraServerBaseAPI.TormeraSessionID = string.Empty;
        }

        public enum PingResponseType
        {
            OK,
            NeedNewSession,
            UnexpectedError,
        }

        /// <summary>
        /// pingTime is optional; null sends the ping with no time parameter.
        /// </summary>
        public static PingResponseType pingCurrentSession(string pingTime = null)
        {
            NameValueCollection paramsToSend = HttpUtility.ParseQueryString(string.Empty);
            if (pingTime != null)
            {
                paramsToSend.Add("time", pingTime);
            }

            SessionAPI api = new SessionAPI(GET(string.Empty, "session/ping", paramsToSend));

            api.Request();

            // Only a 401 with ErrorNumber 1 asks for a new session; any other failure, including a
            // 401 with another number, is UnexpectedError.
            if (api.Error == null)
            {
                return PingResponseType.OK;
            }
            else if (api.Error.HttpStatusCode == HttpStatusCode.Unauthorized && api.Error.ErrorNumber == 1)
            {
                return PingResponseType.NeedNewSession;
            }

            return PingResponseType.UnexpectedError;
        }

        /// <summary>
        /// Sends both timestamps as query parameters; the outcome is neither checked nor returned.
        /// </summary>
        public static void reportPingStats(string pingTime, string pongTime)
        {
            NameValueCollection paramsToSend = HttpUtility.ParseQueryString(string.Empty);
            paramsToSend.Add("pingtime", pingTime);
            paramsToSend.Add("pongtime", pongTime);

            SessionAPI api = new SessionAPI(GET(string.Empty, "session/reportpingstats", paramsToSend));

            api.Request();
        }
        #endregion

        #region non public stuff
        protected enum ResponseType
        {
            Default,
            NewSession,
        }

        protected ResponseType ExpectedResponseType { get; private set; }

        /// <summary>
        /// Dispatches on ExpectedResponseType; Default, as set by the constructor, goes to the base
        /// parser.
        /// </summary>
        protected override object ProcessJSON(string jsonString)
        {
            switch (ExpectedResponseType)
            {
                case ResponseType.NewSession:
                    return JSON.Instance.ToObject<NewSessionResponseData>(jsonString);
            }

            return base.ProcessJSON(jsonString);
        }
        #endregion

        /// <summary>
        /// Private, so instances come only from the static methods, each wrapping the request
        /// object that the base POST or GET helper returned.
        /// </summary>
        private SessionAPI(TormeraServerBaseAPI apiBase) :
            base(apiBase)
        {
            this.ExpectedResponseType = ResponseType.Default;
        }

        public class MedialoadCapabilities
        {
            /// <summary>
            /// The argument order differs from the property order: radio sets
            /// recordTracksFromStreams and search sets downloadTracksFromSearch.
            /// </summary>
            public MedialoadCapabilities(bool radio, bool search)
            {
                this.downloadTracksFromSearch = search;
                this.recordTracksFromStreams = radio;
            }

            public bool downloadTracksFromSearch
            {
                get;
                set;
            }
            public bool recordTracksFromStreams
            {
                get;
                set;
            }
        }

        public class TrackSearchCapabilities
        {
            public TrackSearchCapabilities(bool doSearch, List<string> pluginsList)
            {
                this.dosearch = doSearch;
                this.plugins = pluginsList;
            }

            public bool dosearch
            {
                get;
                set;
            }
            public List<string> plugins
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Each capability call posts one object under its own key, "mediaload" here and
        /// "tracksearch" below, to the same session/setcapability endpoint, and neither checks the
        /// result.
        /// </summary>
        public static void setMedialoadCapabilities(bool radio, bool search)
        {
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend.Add("mediaload", new MedialoadCapabilities(radio, search));

            SessionAPI api = new SessionAPI(SessionAPI.POST(string.Empty, "session/setcapability", paramsToSend, false));
            api.Request();
        }

        public static void setTrackSearchCapabilities(bool doSearch, List<string> plugins)
        {
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend.Add("tracksearch", new TrackSearchCapabilities(doSearch, plugins));

            SessionAPI api = new SessionAPI(SessionAPI.POST(string.Empty, "session/setcapability", paramsToSend, false));
            api.Request();
        }
    }
}
