/*
 * Collects usage events from across the application and sends each one to a remote event service
 * as an HTTP POST with a JSON body. StartSession builds the base URL and queues a session-start
 * request. Every other public event method builds an EventRequest and queues it, but only while a
 * session is active. A single BackgroundWorker drains the queue in order. The first successful
 * response that carries a session_id fixes SessionId, adds it to the base URL for all later
 * requests and starts a five-minute ping timer. The requestsQueue lock guards the queue, both
 * flags, SessionId and BaseUrl. StopSession, SuspendSession, ResumeSession and ShutdownInProgress
 * skip the queue and post at once on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Web;

using IxroVex.Utils;

using fastJSON;

using BelsaTra.Utils;
using BelsaTra.BaseServices;
using DebugUtils = BelsaTra.BaseServices.DebugUtils;

using System.Windows.Threading;
using BaseServicesNet;

namespace IxroVex
{
    /// <summary>
    /// All state is static, so there is one event session per process. Any number of threads may
    /// queue events, but there is at most one worker posting them.
    /// </summary>
    public static class UserDataEvents
    {
        /// <summary>
        /// A single pending call to the event service. Command is a path relative to BaseUrl, and
        /// Parameters becomes the JSON body.
        /// </summary>
        class EventRequest
        {
            /// <summary>
            /// Timeout starts at 0, which PostRequest reads as "keep the HttpWebRequest default".
            /// Parameters starts empty, and an empty dictionary means the POST is sent with no
            /// body.
            /// </summary>
            public EventRequest(string command)
            {
                Command = command;
                Parameters = new Dictionary<string, Object>();
                Timeout = 0;
            }

            public string Command { get; private set; }
            public Dictionary<string, Object> Parameters { get; private set; }
            /// <summary>
            /// Timeout is in milliseconds because it is copied directly into
            /// HttpWebRequest.Timeout. The only values this class sets are 5000 and 10000.
            /// </summary>
            public int Timeout { get; set; }

            /// <summary>
            /// Adds the current virtual memory size in KB under "virtKb". Because it uses
            /// Dictionary.Add, calling it twice on one request throws ArgumentException.
            /// </summary>
            public void AddVirtualMemoryParam()
            {
                ProcessInfoNET pi = new ProcessInfoNET();
                Parameters.Add("virtKb", pi.GetVirtualMemoryKB());
            }
        }

        /// <summary>
        /// The default host. A non-empty serverName passed to StartSession replaces it for the rest
        /// of the process.
        /// </summary>
        static private string ServerName = "https://dataevents.example";
        static private readonly string ApiVersion = "1.0";

        static string BaseUrl = string.Empty;
        /// <summary>
        /// This queue is also the lock object for isSessionActive, isEventsBackgourndWorkerRunning,
        /// SessionId and BaseUrl. Read or change any of them only inside lock (requestsQueue).
        /// </summary>
        static Queue<EventRequest> requestsQueue = new Queue<EventRequest>();
        /// <summary>
        /// Set under the lock by the first QueueRequest that finds no worker. It is cleared only
        /// when a finished worker leaves an empty queue. This keeps the worker count at one or
        /// less.
        /// </summary>
        static bool isEventsBackgourndWorkerRunning = false;
        /// <summary>
        /// While this is false, QueueRequest drops events and the worker dequeues nothing.
        /// PostRequest also sets it back to false when a post ends without any session id having
        /// been received.
        /// </summary>
        static bool isSessionActive = false;
        /// <summary>
        /// Created in the static constructor, so it is a DispatcherTimer tied to the dispatcher of
        /// the thread that first touches this class. Its Tick runs on that thread.
        /// </summary>
        static DispatcherTimer PingTimer = null;

        /// <summary>
        /// Prepares the ping timer in a disabled state. It only starts after the server has
        /// returned a session id.
        /// </summary>
        static UserDataEvents()
        {
            SessionId = string.Empty;

            // define timer
            PingTimer = new DispatcherTimer();
            PingTimer.IsEnabled = false;
            // Five minutes between pings.
            PingTimer.Interval = new TimeSpan(0, 5, 0);
            PingTimer.Tick += Ping;
        }

        /// <summary>
        /// Empty until the server answers with a session_id. StartSession clears it and StopSession
        /// leaves it unchanged.
        /// </summary>
        public static string SessionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds a request to the queue and makes sure a worker is running to send it. The check of
        /// the session, the enqueue and the worker flag all happen under one lock, so two callers
        /// can never both start a worker.
        /// </summary>
        static void QueueRequest(EventRequest eventRequest)
        {
            using (var scope = new DebugUtils.ScopedTraceNET("UserDataEvents.QueueRequest"))
            {
                lock (requestsQueue)
                {
                    // With no active session the event is dropped, not saved for later.
                    if (!isSessionActive)
                        return;

                    requestsQueue.Enqueue(eventRequest);

                    // A worker is already running and will pick this request up in its polling
                    // loop.
                    if (isEventsBackgourndWorkerRunning)
                        return;

                    // The flag is set before the lock is released, so a concurrent caller sees it
                    // and returns early. The worker itself is started outside the lock.
                    isEventsBackgourndWorkerRunning = true;
                }

                // StartSession calls this while already holding the lock. That is allowed because
                // the Monitor lock is re-entrant on the same thread.
                StartBackgroundWorker();
            }
        }

        /// <summary>
        /// Starts a fresh BackgroundWorker whose DoWork runs on a thread-pool thread.
        /// RunWorkerCompleted is wired up so that another worker can be started if DoWork ever ends
        /// with items still queued.
        /// </summary>
        static void StartBackgroundWorker()
        {
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += DoWork;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Takes requests off the queue one at a time, in FIFO order, and posts each one. A request
        /// is only taken while the session is active. The network call happens outside the lock so
        /// that producers are never blocked by it.
        /// </summary>
        static void DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                EventRequest eventRequest = null;
                lock (requestsQueue)
                {
                    if (isSessionActive && requestsQueue.Count != 0)
                        eventRequest = requestsQueue.Dequeue();
                }

                // The worker never leaves this loop, so while a session is inactive or the
                // queue is empty it polls every 100 ms, sleeping outside the lock so that
                // QueueRequest and the session calls are not held meanwhile.
                if (eventRequest == null)
                {
                    Thread.Sleep(100);
                    continue;
                }

                PostRequest(eventRequest);
            }
        }

        /// <summary>
        /// DoWork contains no break or return, so this only runs when an exception escapes DoWork.
        /// If requests are still waiting, a replacement worker starts and the running flag stays
        /// set. Otherwise the flag is cleared so the next QueueRequest starts a new worker.
        /// </summary>
        static void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (requestsQueue)
            {
                // The count is checked and the flag cleared in one locked step. A request queued
                // just before this check therefore starts a replacement, and one queued after it
                // starts its own worker.
                if (requestsQueue.Count == 0)
                {
                    isEventsBackgourndWorkerRunning = false;
                    return;
                }
            }

            // Called outside the lock, the same way QueueRequest calls it.
            StartBackgroundWorker();
        }

        /// <summary>
        /// Sends one request and waits for the reply. The worker calls it for queued events, and
        /// the session-control methods call it directly on their own thread. Any exception is
        /// logged together with the command and then swallowed, so the event is not retried. The
        /// finally block runs after every call.
        /// </summary>
        static void PostRequest(EventRequest eventRequest)
        {
            try
            {
                // Relative resolution needs BaseUrl to end in "/". For example, ".../ude/1.0/"
                // plus "session/ping" gives ".../ude/1.0/session/ping". Without the slash, the
                // "1.0" segment would be replaced. If BaseUrl is still empty, new Uri throws
                // UriFormatException, and the catch block only logs it.
                var command = new Uri(new Uri(BaseUrl), new Uri(eventRequest.Command, UriKind.Relative));

                HttpWebRequest requestObject = WebRequest.Create(command.AbsoluteUri) as HttpWebRequest;

                TormeraViewsSignature signature = new TormeraViewsSignature(command.AbsoluteUri, null, null);

                // This replaces the whole header collection with the authentication headers. Those
                // headers are computed from the exact absolute URI being requested.
                requestObject.Headers = signature.GetAuthentificationHeader();

                requestObject.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                requestObject.ProtocolVersion = new Version("1.1");
                requestObject.Method = "POST";
                requestObject.KeepAlive = true;

                // A Timeout of 0 or less leaves the HttpWebRequest default in place.
                if (eventRequest.Timeout > 0)
                    requestObject.Timeout = eventRequest.Timeout;

                // Requests with no parameters, such as play start or stop events and session/end,
                // are posted with an empty body.
                if (eventRequest.Parameters.Count > 0)
                {
                    // UTF8Encoding(false) writes no byte-order mark, so the body starts directly
                    // with the JSON text.
                    using (Stream dataStream = requestObject.GetRequestStream())
                    using (StreamWriter writer = new StreamWriter(dataStream, new UTF8Encoding(false)))
                    {
                        writer.Write(JSON.Instance.ToJSON(eventRequest.Parameters, false));
                    }
                }

                // GetResponse throws WebException for error status codes and timeouts. The catch
                // block below logs it.
                using (WebResponse responseObject = requestObject.GetResponse())
                using (StreamReader streamReader = new StreamReader(responseObject.GetResponseStream(), Encoding.UTF8))
                {
                    var response = streamReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(response))
                    {
                        var responseParsed = JSON.Instance.Parse(response) as Dictionary<string, object>;
                        // Only a reply that is a JSON object with status "ok" and a session_id can
                        // set up the session. Any other reply, including an empty one, is read and
                        // then ignored.
                        if (responseParsed != null && responseParsed.ContainsKey("status") && responseParsed["status"].ToString() == "ok" && responseParsed.ContainsKey("session_id"))
                        {
                            lock (requestsQueue)
                            {
                                // Only the first id is taken for each session. Later replies that
                                // carry a session_id do not change SessionId or BaseUrl.
                                if (string.IsNullOrEmpty(SessionId))
                                {
                                    SessionId = responseParsed["session_id"].ToString();
                                    // The id is added as another path segment with a trailing
                                    // slash. For example, id "abc" turns ".../ude/1.0/" into
                                    // ".../ude/1.0/abc/", and every later command resolves under
                                    // that.
                                    BaseUrl = VirtualPathUtility.AppendTrailingSlash(new Uri(new Uri(BaseUrl), new Uri(SessionId, UriKind.Relative)).AbsoluteUri);

                                    // Pinging begins only once there is a session URL for the
                                    // pings to go to.
                                    PingTimer.Start();

                                    // The id is also written to the shared key-value store under
                                    // "SessionId".
                                    KeyValueStore.Instance.SetValue("SessionId", SessionId);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e) 
            {
               // The request is only logged here. It is not put back on the queue.
               BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.llError, String.Format("UserDataEvents: {0} failed with exception {1}", eventRequest.Command, e.Message));
            }
            finally
            {

                // If this post ran during an active session and no session id has arrived yet, the
                // session is marked inactive. In practice this means a failed or id-less session
                // start stops any further events from being queued or dequeued.
                lock (requestsQueue)
                {
                    if (isSessionActive && string.IsNullOrEmpty(SessionId))
                        isSessionActive = false;
                }
            }
        }

        /// <summary>
        /// Opens an event session unless one is already active. It sets up BaseUrl, marks the
        /// session active and queues the start request, all under the lock. The session id comes
        /// back later and asynchronously, through PostRequest.
        /// </summary>
        public static void StartSession(string serverName, string tormeraVersion, string tormeraUUID, string anonymousUserName, int maxRegistrationType, int viewType, string countryCode)
        {

            lock (requestsQueue)
            {
                // A second StartSession while a session is active does nothing. This applies even
                // if its arguments are different.
                if (isSessionActive)
                    return;

                try
                {
                    // An empty or null serverName keeps the stored ServerName, which is either the
                    // default or the last one given.
                    if (!string.IsNullOrEmpty(serverName))
                        ServerName = serverName;

                    // The result is the path "ude/1.0" on ServerName. UrlEncode leaves "1.0"
                    // unchanged.
                    UriBuilder builder = new UriBuilder(ServerName) { Path = string.Format("ude/{0}", HttpUtility.UrlEncode(ApiVersion)) };
                    BaseUrl = VirtualPathUtility.AppendTrailingSlash(builder.Uri.AbsoluteUri);
                    // The id is cleared so that PostRequest accepts the new session_id.
                    SessionId = string.Empty;

                    // This has to be set before QueueRequest below, because QueueRequest drops
                    // requests while the session is inactive.
                    isSessionActive = true;

                    // The command is resolved against the base URL before any session id is added.
                    // The machine id is sent with its dashes removed, so "ab-12-cd" becomes
                    // "ab1212cd".
                    var request = new EventRequest("new_session/session/start")
                    {
                        Parameters = {  { "tormera_kind", TormeraInfo.Instance.TormeraKind},
                                        { "tormera_version", tormeraVersion},
                                        { "machine_id", tormeraUUID.Replace("-", "")},
                                        { "uid", anonymousUserName},
                                        { "regtype", maxRegistrationType.ToString() },
                                        { "product ", viewType.ToString() },
                                        { "country_code", countryCode }
                        }
                    };

                    // Adds the "virtKb" parameter.
                    request.AddVirtualMemoryParam();

                    // This runs while the lock is held. A worker started here waits for the lock
                    // before it can dequeue the request.
                    QueueRequest(request);

                }
                catch (UriFormatException)
                {
                    // An invalid server name makes UriBuilder throw before isSessionActive is set,
                    // so the session stays inactive.
                    return;
                }

            }
        
        }

        /// <summary>
        /// Ends the session. Pending events are discarded, pinging stops, and session/end is posted
        /// synchronously with a 10 second timeout.
        /// </summary>
        public static void StopSession()
        {

            lock (requestsQueue)
            {
                if (!isSessionActive)
                    return;

                // Clearing the flag and the queue under the lock stops the worker from taking any
                // more requests. A post that is already in progress still finishes.
                isSessionActive = false;
                requestsQueue.Clear();
            }

            // Stops the five-minute pings. The timer starts again only when a later session
            // receives its id.
            PingTimer.Stop();

            // BaseUrl still holds the session id, so session/end goes to the session's own URL.
            // isSessionActive is already false, so the finally block in PostRequest changes
            // nothing.
            PostRequest(new EventRequest("session/end") { Timeout = 10000 });
        }

        /// <summary>
        /// Posts straight away on the caller's thread with a 5 second timeout, whatever the session
        /// state. If no session was ever started, BaseUrl is empty and the failure is only logged.
        /// </summary>
        public static void ShutdownInProgress(string id)
        {
            PostRequest(new EventRequest(string.Format("session/shutting_down/{0}", id)) { Timeout = 5000 });
        }

        /// <summary>
        /// Handler for the timer tick. It queues a ping that carries the current virtual memory
        /// size. Once the session is inactive, pings are dropped by QueueRequest.
        /// </summary>
        static void Ping(object sender, EventArgs e)
        {
            var request = new EventRequest("session/ping");
            request.AddVirtualMemoryParam();
            QueueRequest(request);
        }

        /// <summary>
        /// Posts session/suspend synchronously on the caller's thread if a session is active. It
        /// skips the queue, so it can arrive before events that are still queued.
        /// </summary>
        public static void SuspendSession()
        {
            lock (requestsQueue)
            {
                if (!isSessionActive)
                    return;
            }
            BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.llInfo, "UserDataEvents: try to send session/suspend request");
            // The lock is released before posting, so the session can still end while this request
            // is in flight.
            PostRequest(new EventRequest("session/suspend") { Timeout = 5000 });
        }

        /// <summary>
        /// Mirrors SuspendSession, using the session/resume command and the same 5 second timeout.
        /// </summary>
        public static void ResumeSession()
        {
            lock (requestsQueue)
            {
                if (!isSessionActive)
                    return;
            }
            BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.llInfo, "UserDataEvents: try to send session/resume request");
            PostRequest(new EventRequest("session/resume") { Timeout = 5000 });
        }

        /// <summary>
        /// Radio station events
        /// </summary>
        /// <param name="streamUId">the unique id of the radio stream</param>
        /// <param name="useFPLib">true, if fingerprinting lib is used (FpSep)</param>
        /// <param name="stationUId">unique id of the radio station</param>
        /// <param name="mirrorUrl">url of the successful source</param>
        /// <param name="connectOk">false, if there's an error connecting to the stream</param>
        public static void RadioStationConnect(string streamUId, string stationUId, string mirrorUrl, bool connectOk, bool useFPLib)
        {
            // The boolean values are sent as strings: "ok"/"err" for the connect result and
            // "1"/"0" for fingerprinting.
            QueueRequest(new EventRequest(String.Format("radio/{0}/connect", streamUId))
            {
                Parameters = {   { "stationId", stationUId },
                                               { "mirrorUrl", mirrorUrl },
                                               { "result", connectOk ? "ok" : "err" },
                                               { "fp", useFPLib?"1":"0"}
                                           }
            });
        }

        /// <summary>
        /// Sends the caller's stop code as it is, under "stopCode".
        /// </summary>
        public static void RadioStationDisconnect(string streamUId, string stopCode)
        {
            QueueRequest(new EventRequest(String.Format("radio/{0}/disconnect", streamUId))
            {
                Parameters = { { "stopCode", stopCode }
                                         }
            });
        }

        /// <summary>
        /// There is no body. The state is carried in the path, for example "radio/s1/play/start".
        /// </summary>
        public static void RadioStationPlay(string streamUId, bool bStart)
        {
            QueueRequest(new EventRequest(String.Format("radio/{0}/play/{1}", streamUId, bStart ? "start" : "stop")));
        }

        /// <summary>
        /// Member names are sent as path segments through ToString, so renaming a member changes
        /// the URL the server receives.
        /// </summary>
        public enum eRadioRecordType { manual, autorip, whislist };

        /// <summary>
        /// For example, ("s1", autorip, true) queues "radio/s1/record/autorip/start".
        /// </summary>
        public static void RadioStationRecord(string streamUId, eRadioRecordType recordType, bool bStart)
        {
            QueueRequest(new EventRequest(String.Format("radio/{0}/record/{1}/{2}", streamUId, recordType.ToString(), bStart ? "start" : "stop")));
        }

        /// <summary>
        /// Reports a finished track on a stream. Fingerprinting is sent as the string "1"/"0",
        /// while success is sent as the number 1/0. Lengths and missing-audio times are passed
        /// through unchanged.
        /// </summary>
        public static void RadioStationEndOfTrack(string id, string streamUId, bool useFPLib, int lengthSec, string trackName, string trackNameOriginal, bool isSuccess,
            int missingBeginMs, int missingEndMs, string separationQuality, int ripMode)
        {
            // id is sent under "accGUID". The stream id becomes part of the path.
            QueueRequest(new EventRequest(String.Format("radio/{0}/endOfTrack", streamUId))
            {
                Parameters = {
                                { "accGUID", id},
                                { "fp", useFPLib?"1":"0"},
                                { "lengthSec", lengthSec },
                                { "trackName", trackName },
                                { "trackNameOriginal", trackNameOriginal },
                                { "success", isSuccess ? 1 : 0 },
                                { "missingBeginMs", missingBeginMs},
                                { "missingEndMs", missingEndMs},
                                { "separationQuality", separationQuality},
                                { "rippingMode", ripMode }
                            }
            });
        }

        /// <summary>
        /// The command has no per-stream segment. The product kind is read from TormeraInfo, and
        /// the caller's name, content type and content are sent unchanged.
        /// </summary>
        public static void RadioStationAdd(string tormeraVersion, string name, string contentType, string content)
        {
            QueueRequest(new EventRequest("radio/addRequest")
            {
                Parameters = { { "tormera_kind", TormeraInfo.Instance.TormeraKind },
                                               { "tormera_version", tormeraVersion},
                                               { "userProvidedName", name},
                                               { "contentType", contentType},
                                               { "content", content}
                                           }
            });
        }


        /// <summary>
        /// Podcast events
        /// </summary>
        /// <param name="episodeId">the unique id of the episode</param>
        /// <param name="podcastId">the unique id of the podcast with among the episodes</param>
        /// <param name="url">url of the episode</param>
        public static void PodcastEpisodePlay(string episodeId, string podcastId, string url)
        {
            // The episode id goes into the path, and the podcast id and URL go into the body.
            QueueRequest(new EventRequest(String.Format("podcast/{0}/play", episodeId))
            {
                Parameters = {  { "podcastId", podcastId },
                                 { "url", url},
                                           }
            });
        }

        /// <summary>
        /// Same body as PodcastEpisodePlay, sent under the ".../play/failure" path.
        /// </summary>
        public static void PodcastEpisodePlaybackFailure(string episodeId, string podcastId, string url)
        {
            QueueRequest(new EventRequest(String.Format("podcast/{0}/play/failure", episodeId))
            {
                Parameters = {  { "podcastId", podcastId },
                                 { "url", url},
                                           }
            });
        }

        /// <summary>
        /// The recording outcome is sent as "ok" or "err" under "result".
        /// </summary>
        public static void PodcastEpisodeRecord(string episodeId, string podcastId, string url, bool isOk)
        {
            QueueRequest(new EventRequest(String.Format("podcast/{0}/record", episodeId))
            {
                Parameters = {  { "podcastId", podcastId },
                                 { "url", url},
                                 { "result", isOk ? "ok" : "err" }
                                           }
            });
        }


        /// <summary>
        /// The path is fixed. string.Format with no arguments returns it unchanged.
        /// </summary>
        public static void AccountLogin(string tormeraUser)
        {
            QueueRequest(new EventRequest(string.Format("account/login"))
            {
                Parameters = {  { "tormeraUser", tormeraUser} }
            });
        }

        /// <summary>
        /// These member names appear in search paths, for example "search/7/trackSearch/start".
        /// </summary>
        public enum SearchType { keywordSearch, artistSearch, trackSearch, compilationSearch, autoloadSearch };

        /// <summary>
        /// The path uses the numeric plugin id and the search type name. The term, plugin name and
        /// outcome go into the body.
        /// </summary>
        public static void SearchStart(uint pluginId, SearchType searchType, string text, string pluginName, bool isOk)
        {
            QueueRequest(new EventRequest(String.Format("search/{0}/{1}/start", pluginId, searchType.ToString()))
            {
                Parameters = {  { "term", text},
                                            { "pluginName", pluginName },
                                               { "result", isOk ? "ok" : "err" }
                                           }
            });
        }

        /// <summary>
        /// The count is always sent. "reason" is added only when it is non-empty.
        /// </summary>
        public static void SearchStop(uint pluginId, SearchType searchType, string text, int resultsCount, string reason)
        {
            var searchStop = new EventRequest(String.Format("search/{0}/{1}/stop", pluginId, searchType.ToString()));
            searchStop.Parameters.Add("term", text);
            searchStop.Parameters.Add("count", resultsCount);
            // A null or empty reason leaves the key out of the body completely, rather than
            // sending it empty.
            if (!string.IsNullOrEmpty(reason))
                searchStop.Parameters.Add("reason", reason);

            QueueRequest(searchStop);
        }

        /// <summary>
        /// The item uid goes into the path. "id" is added only when urlId is non-empty, so a call
        /// with no urlId posts with no body.
        /// </summary>
        public static void SearchPlay(uint pluginId, string itemUid, string urlId)
        {
            var searchPlay = new EventRequest(String.Format("search/{0}/play/{1}", pluginId, itemUid));
            if (!string.IsNullOrEmpty(urlId))
                searchPlay.Parameters.Add("id", urlId);

            QueueRequest(searchPlay);
        }

        /// <summary>
        /// Sends a record outcome. The result is always sent, the id is sent when present, and a
        /// reason is sent only for a failure that has one.
        /// </summary>
        public static void SearchRecord(uint pluginId, bool isManual, string itemUid, bool isOk, string reason, string urlId)
        {
            // For example, (3, false, "x") gives "search/3/record/autoload/x".
            var searchRecord = new EventRequest(String.Format("search/{0}/record/{1}/{2}", pluginId, isManual ? "manual" : "autoload", itemUid));
            searchRecord.Parameters.Add("result", isOk ? "ok" : "err");
            if (!string.IsNullOrEmpty(urlId))
                searchRecord.Parameters.Add("id", urlId);

            // A reason given together with isOk true is discarded.
            if ((!isOk) && (!string.IsNullOrEmpty(reason)))
                searchRecord.Parameters.Add("reason", reason);

            QueueRequest(searchRecord);
        }

        #region ProtectedVideo
        /// <summary>
        /// isDvd is sent through bool.ToString(), so it arrives as "True" or "False", unlike the
        /// "1"/"0" and "ok"/"err" forms used elsewhere.
        /// </summary>
        public static void ConvertFiles_ProtectedVideo_Record(int itemId, bool isDvd, string player)
        {
            // The item id is part of the path.
            QueueRequest(new EventRequest(String.Format("convertfiles/protectedvideo/{0}/record", itemId))
            {
                Parameters = { { "isDvd", isDvd.ToString() },
                                                    { "player", player }
                }
            });
        }

        /// <summary>
        /// Reports the end of a conversion. It adds the capture statistics when captureStatus is
        /// not null.
        /// </summary>
        public static void ConvertFiles_ProtectedVideo_Stop(int itemId, bool isCanceled, string conversionResult, ManagedInterfaces.VideoCaptureEndStatus captureStatus)
        {
            EventRequest eventRequest = new EventRequest(String.Format("convertfiles/protectedvideo/{0}/stop", itemId))
            {
                Parameters = { { "isCanceled", isCanceled.ToString() },
                                                    { "conversionResult", conversionResult }
                }
            };

            // This must run after the initializer. All keys are distinct, so the Add calls cannot
            // collide.
            AddParameters_VideoCaptureStatistics(eventRequest, captureStatus);

            QueueRequest(eventRequest);
        }
        #endregion

        #region SaveVideo
        /// <summary>
        /// Optional tag values attached to save-video and save-audio items. Null or empty strings,
        /// and years of 0 or less, are left out by AddParameters_Tags.
        /// </summary>
        public class SaveVideoItemTags
        {
            public string Artist { get; set; }
            public string Title { get; set; }
            public string Album { get; set; }
            public string Genre { get; set; }
            public int Year { get; set; }
        }

        /// <summary>
        /// The member name is sent as the "method" value.
        /// </summary>
        public enum SaveVideoCaptureMethod { radiorip, hooking, screen }

        /// <summary>
        /// Sends the capture session details first and then the extra stats. An extra stat whose
        /// key is already present makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static void SaveVideo_PickVideoStart(Capture.CaptureSessionInfo sessionInfo, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/pickVideo/start"));
            AddParameters_CaptureSessionInfo(eventRequest, sessionInfo);
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// The member name is sent under "resultStage".
        /// </summary>
        public enum SaveVideoResultStage { ok, error_performance, error_other }

        /// <summary>
        /// Queues the stop event with the result stage as its only parameter.
        /// </summary>
        public static void SaveVideo_PickVideoStop(SaveVideoResultStage resultStage)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/pickVideo/stop"));
            AddParameters_ResultStage(eventRequest, resultStage);
            QueueRequest(eventRequest);
        }

        public static void SaveVideo_SaveAllStart(Capture.CaptureSessionInfo sessionInfo, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/saveAll/start"));
            AddParameters_CaptureSessionInfo(eventRequest, sessionInfo);
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        public static void SaveVideo_SaveAllStop(SaveVideoResultStage resultStage)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/saveAll/stop"));
            AddParameters_ResultStage(eventRequest, resultStage);
            QueueRequest(eventRequest);
        }

        public enum ScreenCaptureMode { auto, manual }

        /// <summary>
        /// The mode goes into the path, for example "savevideo/screenCapture/auto/start", followed
        /// by the session info and extra stats.
        /// </summary>
        public static void SaveVideo_ScreenCaptureStart(bool isAuto, Capture.CaptureSessionInfo sessionInfo, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/screenCapture/{0}/start",
                (isAuto ? ScreenCaptureMode.auto : ScreenCaptureMode.manual).ToString()));
            AddParameters_CaptureSessionInfo(eventRequest, sessionInfo);
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Sends no body. The mode appears only in the path.
        /// </summary>
        public static void SaveVideo_ScreenCaptureStop(bool isAuto)
        {
            ScreenCaptureMode screenCaptureMode = isAuto ? ScreenCaptureMode.auto : ScreenCaptureMode.manual;
            QueueRequest(new EventRequest(String.Format("savevideo/screenCapture/{0}/stop",
                screenCaptureMode.ToString())));
        }

        /// <summary>
        /// The status is always sent. Coordinates are sent only when detection succeeded, so
        /// failure events carry no x, y, w or h.
        /// </summary>
        public static void SaveVideo_ScreenCaptureDetect(bool isSuccessfull, int x, int y, int w, int h)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/screenCapture/detect"));
            eventRequest.Parameters.Add("status", isSuccessfull ? "ok" : "err");
            if (isSuccessfull)
            {
                eventRequest.Parameters.Add("x", x);
                eventRequest.Parameters.Add("y", y);
                eventRequest.Parameters.Add("w", w);
                eventRequest.Parameters.Add("h", h);
            }
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// "method" is added first, so an extra stat or tag with the key "method" would throw on
        /// Add.
        /// </summary>
        public static void SaveVideo_ItemNew(int itemId, SaveVideoCaptureMethod method, SaveVideoItemTags tags,
            Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/{0}/new", itemId))
                {
                    Parameters = { { "method", method.ToString() } }
                };
            AddParameters_Tags(eventRequest, tags);
            // Extra stats are copied after the tags and must not reuse a tag key such as
            // "tag_title".
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        public static void SaveVideo_ItemRecord(int itemId)
        {
            QueueRequest(new EventRequest(String.Format("savevideo/{0}/record", itemId)));
        }

        /// <summary>
        /// These member names are the "result" values sent by SaveVideo_ItemStop.
        /// </summary>
        public enum SaveVideoResult { finished, stoppedManually, error }
        /// <summary>
        /// The member name is sent as the "type" value of a savevideo/incident event.
        /// </summary>
        public enum SaveVideoIncidentType
        {
            fpswarn,
            fpswarnDialog,
            fpswarnDialogApply,
            fpswarnDialogIgnore,
            beginwarn,
            performancewarn,
            problemDialog,
            problemDialogHelp,
            problemDialogOptions,
            problemDialogReport,
            tips,
            notDetectedHelp,
        }

        /// <summary>
        /// Sends the item's outcome together with any extra stats. The stats must not use the key
        /// "result".
        /// </summary>
        public static void SaveVideo_ItemStop(int itemId,
            SaveVideoResult result,
            Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/{0}/stop", itemId))
                {
                    Parameters = { { "result", result.ToString() } }
                };
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// The incident type goes into the body, not the path. Extra stats must not use the key
        /// "type".
        /// </summary>
        public static void SaveVideo_Incident(SaveVideoIncidentType type, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("savevideo/incident"))
                {
                    Parameters = { { "type", type.ToString() } }
                };
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Copies the capture counters into the request under "VideoCapture."-prefixed keys. A null
        /// status adds nothing.
        /// </summary>
        private static void AddParameters_VideoCaptureStatistics(EventRequest eventRequest, ManagedInterfaces.VideoCaptureEndStatus captureStatus)
        {
            if (captureStatus == null)
                return;
            
            eventRequest.Parameters.Add("VideoCapture.missedVideoFrames_byCapturer", captureStatus.missedVideoFrames_byCapturer);
            eventRequest.Parameters.Add("VideoCapture.capturedVideoFrames_byCapturer", captureStatus.capturedVideoFrames_byCapturer);
            eventRequest.Parameters.Add("VideoCapture.droppedVideoFrames_byCapturer", captureStatus.droppedVideoFrames_byCapturer);
            eventRequest.Parameters.Add("VideoCapture.insertedVideoFrames_byCapturer", captureStatus.insertedVideoFrames_byCapturer);

            eventRequest.Parameters.Add("VideoCapture.droppedVideoFrames_byBufferOverflow", captureStatus.droppedVideoFrames_byVideoBufferOverflow);

            eventRequest.Parameters.Add("VideoCapture.droppedVideoFrames_byEncoder", captureStatus.droppedVideoFrames_byEncoder);
            eventRequest.Parameters.Add("VideoCapture.insertedVideoFrames_byEncoder", captureStatus.insertedVideoFrames_byEncoder);

            eventRequest.Parameters.Add("VideoCapture.videoBufferOverflowCount", captureStatus.videoBufferOverflowCount);

            // Durations are stored in seconds and converted to milliseconds, so 0.04 s is sent as
            // 40.0.
            eventRequest.Parameters.Add("VideoCapture.videoFrameDurationMsec", captureStatus.videoFrameDurationSec * 1000.0);
            eventRequest.Parameters.Add("VideoCapture.droppedAudioDurationMsec_byAudioBufferOverflow", captureStatus.droppedAudioDurationSec_byAudioBufferOverflow * 1000.0);
            eventRequest.Parameters.Add("VideoCapture.droppedAudioDurationMsec_byVideoBufferOverflow", captureStatus.droppedAudioDurationSec_byVideoBufferOverflow * 1000.0);

            eventRequest.Parameters.Add("VideoCapture.audioBufferOverflowCount", captureStatus.audioBufferOverflowCount);

        }

        /// <summary>
        /// Adds only the tag values that are actually set. A null tags object adds nothing.
        /// </summary>
        private static void AddParameters_Tags(EventRequest eventRequest, SaveVideoItemTags tags)
        {
            if (tags == null)
                return;

            if (!string.IsNullOrEmpty(tags.Artist))
                eventRequest.Parameters.Add("tag_artist", tags.Artist);

            if (!string.IsNullOrEmpty(tags.Title))
                eventRequest.Parameters.Add("tag_title", tags.Title);

            if (!string.IsNullOrEmpty(tags.Album))
                eventRequest.Parameters.Add("tag_album", tags.Album);

            if (!string.IsNullOrEmpty(tags.Genre))
                eventRequest.Parameters.Add("tag_genre", tags.Genre);

            // The year is sent as a string and only when it is positive, so a year of 0 is treated
            // as unset.
            if (tags.Year > 0)
                eventRequest.Parameters.Add("tag_year", tags.Year.ToString());
        }

        /// <summary>
        /// Sends the enum member name, for example "error_performance".
        /// </summary>
        private static void AddParameters_ResultStage(EventRequest eventRequest, SaveVideoResultStage resultStage)
        {
            eventRequest.Parameters.Add("resultStage", resultStage.ToString());
        }

        /// <summary>
        /// Adds site hint and browser details from a capture session. A null session adds nothing.
        /// </summary>
        private static void AddParameters_CaptureSessionInfo(EventRequest eventRequest, Capture.CaptureSessionInfo sessionInfo)
        {
            if (sessionInfo == null)
                return;

            // "siteHint" is added only when the source key is non-empty. The "siteHint.sourceKey"
            // key below is added whether or not it is.
            if (!string.IsNullOrEmpty(sessionInfo.SiteSourceKey))
                eventRequest.Parameters.Add("siteHint", sessionInfo.SiteSourceKey);

            // put more info about site hint only if we are not usind a generic capture method
            if (!sessionInfo.IsMethod)
            {
                eventRequest.Parameters.Add("siteHint.sourceKey", sessionInfo.SiteSourceKey);
                eventRequest.Parameters.Add("siteHint.name", sessionInfo.SiteName);
                eventRequest.Parameters.Add("siteHint.groupName", sessionInfo.GroupName);
                eventRequest.Parameters.Add("siteHint.player", sessionInfo.PlayerType);
            }

            // The browser keys are added only when a browser list exists. If it exists, both keys
            // are always added, even when empty.
            if (sessionInfo.Browsers != null)
            {
                string installedBrowsers = string.Empty;
                string defaultBrowser = string.Empty;

                // Builds a comma-separated list of installed browser names. For example, installed
                // A and C with B not installed gives "A,C".
                foreach (Capture.SiteHintBrowser sessionBrowser in sessionInfo.Browsers)
                {
                    if (sessionBrowser.IsInstalled)
                    {
                        if (!string.IsNullOrEmpty(installedBrowsers))
                            installedBrowsers += ",";

                        installedBrowsers += sessionBrowser.Name;
                    }

                    // If more than one browser is marked as default, the last one in the list is
                    // sent.
                    if (sessionBrowser.IsDefault)
                    {
                        defaultBrowser = sessionBrowser.Name;
                    }
                }

                // Because Add is used, any earlier key named "installedBrowsers" or
                // "defaultBrowser" on this request would make it throw.
                eventRequest.Parameters.Add("installedBrowsers", installedBrowsers);
                eventRequest.Parameters.Add("defaultBrowser", defaultBrowser);
            }
        }

        /// <summary>
        /// Copies every caller-supplied stat into the body with its key unchanged. A null
        /// dictionary adds nothing.
        /// </summary>
        private static void AddParameters_Stats(EventRequest eventRequest, Dictionary<String, String> extraStats)
        {
            if (extraStats == null)
                return;

            foreach (var item in extraStats)
            {
                // Keys that clash with parameters added earlier throw ArgumentException, and that
                // exception reaches the public caller.
                eventRequest.Parameters.Add(item.Key, item.Value);
            }
        }
        #endregion

        #region SaveAudio
        /// <summary>
        /// The member names are the "session" values sent by SaveAudio_Start and SaveAudio_Stop,
        /// produced by GetSaveAudioSessionType.
        /// </summary>
        public enum SaveAudioSessionType { InternetRecordingAudio, SoundRecordingContinuosly, SoundRecordingWithTagging }

        public enum SaveAudioIncidentType
        {
            highSpeedHooking
        }

        public enum SaveAudioCaptureMethod { radiorip, hooking, soundcard }
        #endregion

        #region SaveAudio
        /// <summary>
        /// Sends the mapped session kind, then the capture session details. Those details never use
        /// the key "session".
        /// </summary>
        public static void SaveAudio_Start(Capture.CaptureSessionMethod sessionType, Capture.CaptureSessionInfo sessionInfo)
        {
            EventRequest eventRequest = new EventRequest(String.Format("saveaudio/start"))
            {
                Parameters = { { "session", GetSaveAudioSessionType(sessionType).ToString() } }
            };

            AddParameters_CaptureSessionInfo(eventRequest, sessionInfo);

            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Sends only the mapped session kind, without any session details.
        /// </summary>
        public static void SaveAudio_Stop(Capture.CaptureSessionMethod sessionType)
        {
            QueueRequest(new EventRequest(String.Format("saveaudio/stop"))
            {
                Parameters = { { "session", GetSaveAudioSessionType(sessionType).ToString() } }
            });
        }

        /// <summary>
        /// Same pattern as SaveVideo_Incident, but under the saveaudio path.
        /// </summary>
        public static void SaveAudio_Incident(SaveAudioIncidentType type, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("saveaudio/incident"))
                {
                    Parameters = { { "type", type.ToString() } }
                };
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Reuses the video tag type. The capture method name goes under "method", followed by the
        /// tags and the extra stats.
        /// </summary>
        public static void SaveAudio_ItemNew(int itemId, SaveAudioCaptureMethod method, SaveVideoItemTags tags, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("saveaudio/{0}/new", itemId))
                {
                    Parameters = { { "method", method.ToString() } }
                };
            AddParameters_Tags(eventRequest, tags);
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Has no method parameter. It sends only the tags and extra stats for the stopped item.
        /// </summary>
        public static void SaveAudio_ItemStop(int itemId, SaveVideoItemTags tags, Dictionary<String, String> extraStats)
        {
            EventRequest eventRequest = new EventRequest(String.Format("saveaudio/{0}/stop", itemId));
            AddParameters_Tags(eventRequest, tags);
            AddParameters_Stats(eventRequest, extraStats);
            QueueRequest(eventRequest);
        }

        /// <summary>
        /// Converts a capture method to the matching member of this class's own enum.
        /// </summary>
        private static SaveAudioSessionType GetSaveAudioSessionType(Capture.CaptureSessionMethod sessionType)
        {
            // Any method other than the three listed ones falls back to InternetRecordingAudio.
            SaveAudioSessionType retVal = SaveAudioSessionType.InternetRecordingAudio;
            switch (sessionType)
            {
                case Capture.CaptureSessionMethod.InternetRecordingAudio:
                    retVal = SaveAudioSessionType.InternetRecordingAudio;
                    break;
                case Capture.CaptureSessionMethod.SoundRecordingContinuosly:
                    retVal = SaveAudioSessionType.SoundRecordingContinuosly;
                    break;
                case Capture.CaptureSessionMethod.SoundRecordingWithTagging:
                    retVal = SaveAudioSessionType.SoundRecordingWithTagging;
                    break;
            }
            return retVal;
        }

        #endregion

        #region stats
        /// <summary>
        /// Sends a single value under a key chosen by the caller, to "stats/&lt;domain&gt;". The
        /// value is serialized in whatever JSON form fastJSON gives its runtime type.
        /// </summary>
        public static void StatsRequest(string domain, string key, Object value)
        {
            QueueRequest(new EventRequest(String.Format("stats/{0}", domain))
            {
                Parameters = { { key, value } }
            });
        }
        #endregion

        #region PPQJob
        /// <summary>
        /// Reports the result of cutting one track. Booleans are sent as the numbers 1/0.
        /// origCutQuality goes to "separationQuality" and cutQuality to "separationQualityFP".
        /// </summary>
        public static void PpqCutJobRequest(
        string strGUID,
        string itemId,
        int streamId,
        bool isJingle,
        bool isContinuousRip,
        string origCutQuality,
        string cutQuality,
        int beginMissingMiliSec,
        int endMissingMiliSec,
        Int64 movedBeginMs,
        Int64 movedEndMs,
        bool couldFPCut)
        {
            // The numeric stream id becomes part of the path, for example "radio/12/cutResult".
            QueueRequest(new EventRequest(String.Format("radio/{0}/cutResult", streamId))
            {
                Parameters = { 
                    {"accGUID",strGUID},
                    {"cytaRoD",itemId},
                    {"jingle",isJingle?1:0},
                    {"continuous",isContinuousRip?1:0},
                    {"separationQuality",origCutQuality},
                    {"separationQualityFP",cutQuality},
	                {"missingBeginMs",beginMissingMiliSec},
	                {"missingEndMs",endMissingMiliSec},
	                {"moveBeginMs",movedBeginMs},
	                {"moveEndMs", movedEndMs},
	                {"FpCutSuccess", couldFPCut?1:0}
	                        }
            });
        }
        #endregion

        #region ThreadPingStats
        /// <summary>
        /// Forwards the thread responsiveness counters unchanged. The parameter names are also used
        /// as the JSON keys.
        /// </summary>
        public static void PingThreadMonitorStats(
        int PingWarnings,
        int PingTimeouts,
        long TotalMillisNotResponsive,
        long TotalMillis,
        int RequestIntervalMillis,
        int ResponseWarningMillis,
        int ResponseTimeoutMillis
        )
        {
            // The path is fixed, with no per-thread segment.
            QueueRequest(new EventRequest(String.Format("threadpingstats"))
            {
                Parameters = { 
                    {"PingWarnings",PingWarnings},
                    {"PingTimeouts",PingTimeouts},
                    {"TotalMillisNotResponsive",TotalMillisNotResponsive},
                    {"TotalMillis",TotalMillis},
                    {"RequestIntervalMillis",RequestIntervalMillis},
                    {"ResponseWarningMillis",ResponseWarningMillis},
                    {"ResponseTimeoutMillis",ResponseTimeoutMillis}
	                        }
            });
        }
        #endregion

        #region Music Television

        /// <summary>
        /// Sends no body. Entering and leaving the tab are told apart only by the path.
        /// </summary>
        public static void MusicTelevisionTabActivation(bool activate)
        {
            QueueRequest(new EventRequest((activate) ? "musictelevision/tab/enter" : "musictelevision/tab/leave")
            {
            });
        }

        /// <summary>
        /// These member names form the last path segment, for example
        /// "musictelevision/station/fav".
        /// </summary>
        public enum mtvStationOperations
        {
            fav, unfav, play, stop, addnew
        }

        /// <summary>
        /// Always sends the URL and name. "secondsplayed" is added only for the stop operation and
        /// ignored for every other one.
        /// </summary>
        public static void MusicTelevisionStationOp(mtvStationOperations op, string url, string name, int secondsplayed)
        {
            EventRequest req = new EventRequest("musictelevision/station/" + op.ToString()) { };
            req.Parameters.Add("url", url);
            req.Parameters.Add("name", name);
            // For the other operations the secondsplayed argument is not sent at all.
            if (op == mtvStationOperations.stop)
                req.Parameters.Add("secondsplayed", secondsplayed);
            QueueRequest(req);
        }
        #endregion


        #region TVProgram Event Reports

        /// <summary>
        /// Builds "tv/&lt;episode uid&gt;/&lt;op&gt;" with the item's URL and channel name in the
        /// body. The caller adds any further keys and queues the request.
        /// </summary>
        private static EventRequest createGenericTVProgramsPlayRelatedRequest(string op, TVProgram_LivingItemDisplayData item)
        {
            return new EventRequest("tv/" + item.PlayableEpisodeUID + "/" + op)
            {
                Parameters = {
                              { "url",       item.PlayableUrl  },
                              { "channelName",    item.ChannelName }
                            }
            };
        }

        /// <summary>
        /// Sends the search text under "query".
        /// </summary>
        public static void TVPrograms_Search(string text)
        {
            QueueRequest(new EventRequest("tv/search")
            {
                Parameters = { {"query", text } }
            });
        }

        /// <summary>
        /// The tick count when internal playback started. DateTime.MinValue.Ticks, which is 0,
        /// means that no internal playback is being timed.
        /// </summary>
        static long internalPlayStartingTime = DateTime.MinValue.Ticks;

        /// <summary>
        /// Starts timing only for the internal player. Starting an external player resets the start
        /// time to the sentinel, so a later stop sends nothing.
        /// </summary>
        public static void TVPrograms_PlayStarted(TVProgram_LivingItemDisplayData item, bool internalPlayer)
        {
            // Because there is only one slot, starting a second internal playback overwrites the
            // first start time.
            internalPlayStartingTime = (internalPlayer)?DateTime.Now.Ticks : DateTime.MinValue.Ticks;
            EventRequest req = createGenericTVProgramsPlayRelatedRequest((internalPlayer) ? "internalPlayStarted" : "externalPlayStarted", item);

            // Only external-player starts report the current record-video setting.
            if (!internalPlayer)
                req.Parameters.Add("recordVideo", isRecordVideoEnabledInTVPrograms);


            QueueRequest(req);
        }

        /// <summary>
        /// Read only when an external play starts, and sent as a boolean under "recordVideo".
        /// </summary>
        public static bool isRecordVideoEnabledInTVPrograms = false;

        /// <summary>
        /// Reports how long internal playback ran, in whole seconds, and then clears the start
        /// time. A stop with no timed internal start sends nothing.
        /// </summary>
        public static void TVPrograms_PlayStopped(TVProgram_LivingItemDisplayData item)
        {
            // The sentinel check ignores stops after external plays and repeated stops.
            if (internalPlayStartingTime != DateTime.MinValue.Ticks)
            {
                EventRequest req = createGenericTVProgramsPlayRelatedRequest("internalPlayStopped", item);
                long duration = 0;
                try
                {
                    // The fractional part is truncated. A start at 10:00:00 and a stop at
                    // 10:02:30.7 gives 150.
                    duration = (long)(DateTime.Now.Subtract(new DateTime(internalPlayStartingTime)).TotalSeconds);
                }
                catch (ArgumentOutOfRangeException)
                { }
                req.Parameters.Add("durationSeconds", duration); 
                QueueRequest(req);
                // Resetting the start time here means a second stop without a new start is
                // ignored.
                internalPlayStartingTime = DateTime.MinValue.Ticks;
            }
        }


        #endregion
    }
}
