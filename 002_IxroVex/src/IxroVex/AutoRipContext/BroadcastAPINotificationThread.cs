/*
 * Queues broadcast stream API requests per stream and sends them from one background thread.
 * Notify starts that thread on first use, then QueueRequest files the request under its stream id
 * in a StreamEventsHelper, guarded by syncObj. DoWork visits the streams in turn and sends all of
 * one stream's queued requests in request-number order, calling Request on each. A stream's queue
 * is dropped once it is empty and NotifyStreamStopped has reported that stream. Stop sets the stop
 * flag and joins the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.Linq; 
using BelsaTra;
using log4net;
using BelsaTra.BaseServices;
using System.Web;
using IxroVex;
using IxroVex.TormeraServerAPI;
using System.Xml.Linq;

namespace IxroVex.AutoRipContext
{
    public class BroadcastAPINotificationThread
    {
        /// <summary>
        /// Kinds of notification queued with each request; BroadcastRequest stores the kind, but
        /// queue order uses only the request number.
        /// </summary>
        public enum eRequestType
        {
            connection_succeeded,
            tags_changed,
            track_begin,
            track_end,
            connection_ended,
            connection_failed
        };
		
        /// <summary>
        /// Owns the per-stream queues and runs the send loop on the background thread. syncObj
        /// guards _cachedRequests and every helper inside it, and syncStoppedList guards
        /// _stoppedStreams; DoWork takes syncStoppedList while already holding syncObj.
        /// </summary>
        private class Worker 
        {
            private object syncObj = new object();
            private Dictionary<string, BroadcastAPINotificationThread.StreamEventsHelper> _cachedRequests = new Dictionary<string, BroadcastAPINotificationThread.StreamEventsHelper>(); 

            /// <summary>
            /// volatile so that the loop in DoWork sees the flag set by RequestStop on another
            /// thread.
            /// </summary>
            volatile bool _shouldStop;

            private object syncStoppedList = new object(); 
            List<string> _stoppedStreams = new List<string>(); 

            /// <summary>
            /// Called from the notifying threads. A stream's first request creates its helper, and
            /// later requests append to it. If a stopped stream's entry has already been removed, a
            /// new request creates a fresh entry.
            /// </summary>
            public void QueueRequest(IxroVex.TormeraServerAPI.BroadcastStreamAPI apiRequest, string streamUid, int requestNumber, BroadcastAPINotificationThread.eRequestType req)
            {
                lock (syncObj)
                {
                    BroadcastAPINotificationThread.StreamEventsHelper evtHelper = null;
                    _cachedRequests.TryGetValue(streamUid, out evtHelper);

                    if (evtHelper != null)
                    {
                        evtHelper.AddAPIRequest(apiRequest, requestNumber, req);
                        _cachedRequests[streamUid] = evtHelper;
                    }
                    else
                    {
                        evtHelper = new BroadcastAPINotificationThread.StreamEventsHelper(streamUid);
                        evtHelper.AddAPIRequest(apiRequest, requestNumber, req);
                        _cachedRequests.Add(streamUid, evtHelper);
                    }                    
                }
            }

            /// <summary>
            /// Only marks the stream; DoWork removes its queue later, once every request in it has
            /// been sent.
            /// </summary>
            public void StreamStopped(string streamUId)
            {
                lock (syncStoppedList)
                {
                    _stoppedStreams.Add(streamUId);                    
                }
            }

            /// <summary>
            /// Each pass picks one stream, sends every request it holds in request-number order,
            /// then sleeps 50 ms. Example with three streams: rrIndex goes 0, 1, 2, then wraps to
            /// 0.
            /// </summary>
            public void DoWork()
            {
                int rrIndex = 0;
                string requestIndexKey = String.Empty;

                while (!_shouldStop)
                {
                    BroadcastAPINotificationThread.StreamEventsHelper evtHelper = null;
                    lock (syncObj)
                    {
                        // rrIndex is below Count whenever it is read here: other threads only add
                        // entries, and the single removal path resets it to 0.
                        if (_cachedRequests.Count > 0)
                        {
                            evtHelper = _cachedRequests.ElementAt(rrIndex).Value;
                            requestIndexKey = _cachedRequests.ElementAt(rrIndex).Key; 
                        }
                        ++rrIndex; 
                        
                        // With an empty dictionary rrIndex becomes 1 and is reset to 0 here, so
                        // the first stream added later is read at index 0.
                        if (rrIndex >= _cachedRequests.Count)
                            rrIndex = 0;
                    }

                    if (evtHelper != null)
                    {
                        IxroVex.TormeraServerAPI.BroadcastStreamAPI broadcastApi = null;
                        do
                        {
                            lock (syncObj)
                            {
                                // The request is taken under the lock but sent outside it, so
                                // QueueRequest callers are not blocked while Request runs.
                                broadcastApi = evtHelper.getFirstApiRequest();
                            }
                            if (broadcastApi != null)
                            {
                                broadcastApi.Request();
                                Thread.Sleep(10);
                            }

                            lock (syncObj)
                            {
                                if (broadcastApi != null)
                                {
                                    // Index 0 is still the request just sent: getFirstApiRequest
                                    // sorted the list, and requests queued in the meantime were
                                    // appended at its end.
                                    evtHelper.removeFirstApiRequest();
                                }

                                // A queue is removed only when it is empty and its stream is in
                                // the stopped list; an empty queue of a running stream stays for
                                // later requests. rrIndex is reset because positions shift, and
                                // break leaves the send loop.
                                if (evtHelper.IsRequestListEmpty())
                                {
                                    lock(syncStoppedList)
                                    {
                                        if (_stoppedStreams.FindIndex(i => (i == requestIndexKey)) >= 0)
                                        {
                                            _stoppedStreams.Remove(requestIndexKey);
                                            _cachedRequests.Remove(requestIndexKey);
                                            rrIndex = 0;
                                            break;
                                        }
                                    }
                                }
                            }
                        } while (broadcastApi != null);
                    }

                    Thread.Sleep(50); //for save CPU  
                }
            }

            public void RequestStop() { _shouldStop = true; }
        }

        /// <summary>
        /// One queued call: the request object, its kind and the sequence number used for ordering.
        /// </summary>
        private class BroadcastRequest
        {
            public IxroVex.TormeraServerAPI.BroadcastStreamAPI BroadcastApi;
            public BroadcastAPINotificationThread.eRequestType RequestType;
            public Int32 RequestNumber;
            public BroadcastRequest(IxroVex.TormeraServerAPI.BroadcastStreamAPI api, BroadcastAPINotificationThread.eRequestType reqType, Int32 reqNumber)
            {
                BroadcastApi = api;
                RequestType = reqType;
                RequestNumber = reqNumber;
            }
        }

        /// <summary>
        /// Holds one stream's pending requests. Its methods do no locking of their own and rely on
        /// the Worker's syncObj.
        /// </summary>
        private class StreamEventsHelper
        {
            List<BroadcastAPINotificationThread.BroadcastRequest> BroadcastStreamAPIRequestList;
            Dictionary<Int32, bool> CloseRequestList;
            string StreamUId;

            public StreamEventsHelper(string streamUid)
            {
                StreamUId = streamUid;
                BroadcastStreamAPIRequestList = new List<BroadcastAPINotificationThread.BroadcastRequest>();
            }
            public void AddAPIRequest(IxroVex.TormeraServerAPI.BroadcastStreamAPI apiRequest, int requestNumber, BroadcastAPINotificationThread.eRequestType reqType)
            {
                BroadcastStreamAPIRequestList.Add(new BroadcastAPINotificationThread.BroadcastRequest(apiRequest, reqType, requestNumber));
            }

            public IxroVex.TormeraServerAPI.BroadcastStreamAPI getFirstApiRequest()
            {
                if (BroadcastStreamAPIRequestList.Count == 0)
                    return null;

                // Re-sorts the whole list by request number on every call. OrderBy is stable, so
                // equal numbers keep their queue order. Example: numbers queued as 5, 3, 4 are
                // returned as 3, then 4, then 5.
                BroadcastStreamAPIRequestList = BroadcastStreamAPIRequestList.OrderBy(i=>i.RequestNumber).ToList();
                return BroadcastStreamAPIRequestList[0].BroadcastApi;
            }
            public void removeFirstApiRequest()
            {
                if (BroadcastStreamAPIRequestList.Count > 0)
                    BroadcastStreamAPIRequestList.RemoveAt(0);
            }
            public bool IsRequestListEmpty()
            {
                if (BroadcastStreamAPIRequestList.Count == 0)
                    return true;

                return false;
            }
        }
        
        /// <summary>
        /// Created in the constructor and kept for the object's lifetime; workerThread stays null
        /// until the first Notify.
        /// </summary>
        private BroadcastAPINotificationThread.Worker workerObject;
        private Thread workerThread;
        private readonly object workerStartLock = new object();

        private List<string> stoppedStreams; 

        public BroadcastAPINotificationThread()
        {
            workerObject = new BroadcastAPINotificationThread.Worker();
        }
        public void NotifyStreamStopped(string streamUID)
        {
            workerObject.StreamStopped(streamUID);
        }

        /// <summary>
        /// Sets the stop flag, then waits for DoWork to return. The loop checks the flag only
        /// between passes, so the queue of the stream in progress is fully sent first. If no event
        /// was ever queued, no thread exists and nothing is joined.
        /// </summary>
        public void Stop()
        {
            if (workerObject != null)
            {
                workerObject.RequestStop();
            }
            if(workerThread != null )
            {
                workerThread.Join();
            }
        }

        /// <summary>
        /// The worker thread is started lazily on the first event, once: recorders connecting
        /// together call this at the same time.
        /// </summary>
        protected void Notify(IxroVex.TormeraServerAPI.BroadcastStreamAPI o, string streamUid, Int32 requestNumber, BroadcastAPINotificationThread.eRequestType req)
        {
            lock (workerStartLock)
            {
                if (workerThread == null)
                {
                    workerThread = new Thread(workerObject.DoWork);
                    workerThread.Start();
                }
            }
            // Queued outside workerStartLock because QueueRequest takes its own lock; the thread
            // may already be polling an empty dictionary.
            workerObject.QueueRequest(o, streamUid, requestNumber, req);
        }

        public void NotifyBroadcastTagChanged(string streamUId, string plainTagstring, AutoRip.Broadcast_TrackPosition pos, Int32 requestNumber)
        {
            var req = TormeraServerAPI.BroadcastStreamAPI.ShoutcastTagChanged(streamUId, plainTagstring, pos, requestNumber);
            Notify(req, streamUId, requestNumber, eRequestType.tags_changed);
        }
        public void NotifyBroadcastStreamConnectionSucceeded(string streamUId, string mirrorUrl, string icyHeader, long timeStamp, AutoRip.WishTrackChange wishtrack, Int32 requestNumber)
        {
            var req = TormeraServerAPI.BroadcastStreamAPI.RippingConnectionSucceeded(streamUId, mirrorUrl, icyHeader, timeStamp, "", wishtrack, requestNumber);
            Notify(req, streamUId, requestNumber, eRequestType.connection_succeeded);
        }
        public void NotifyBroadcastStreamConnectionEnded(string streamUId, string reason, string mirrorUrl, Int32 requestNumber)
        {
            var req = TormeraServerAPI.BroadcastStreamAPI.RippingConnectionEnded(streamUId, reason, mirrorUrl, requestNumber);
            Notify(req, streamUId, requestNumber, eRequestType.connection_ended);
        }
        public void NotifyBroadcastStreamConnectionFailed(string streamUId, string mirrorUrl, string reason, Int32 requestNumber)
        {
            // Unlike the other notifications, requestNumber is not passed to the request builder
            // here, but it still sets this request's place in the queue.
            var req = TormeraServerAPI.BroadcastStreamAPI.RippingConnectionFailed(streamUId, mirrorUrl, reason);
            Notify(req,streamUId, requestNumber, eRequestType.connection_failed);
        }
        public void NotifyBroadcastTrackCutBegin(string streamUId, AutoRip.Broadcast_TrackPosition pos, string songId, string quality, int silenceQualityThresholdLevel, Int32 requestNumber)
        {
            var req = TormeraServerAPI.BroadcastStreamAPI.TrackCutBegin(streamUId, pos, songId, quality, silenceQualityThresholdLevel, requestNumber);
            Notify(req, streamUId, requestNumber, eRequestType.track_begin);
        }
		
        public void NotifyBroadcastTrackCutEnd(string streamUId, AutoRip.Broadcast_TrackPosition pos, string songId, string quality, int silenceQualityThresholdLevel, Int32 requestNumber)
        {
            var req = TormeraServerAPI.BroadcastStreamAPI.TrackCutEnd(streamUId, pos, songId, quality, silenceQualityThresholdLevel, requestNumber);
            Notify(req, streamUId, requestNumber, eRequestType.track_end);
        }
    }
}
