/*
 * Receives raw message bodies, parses each as a JSON EventList and acts only on those whose
 * session equals TormeraSessionId. For those it checks sequence numbers and then passes the list
 * to HandleEvents. Sequence tracking keeps the last session and number seen, restarts the count
 * whenever the session changes and calls OnEventsSequenceNumberMismatch when a number skips.
 * Listeners are stored per functionality and resource under a lock, and several listeners on one
 * key are combined into one multicast delegate.
 */
using System;
using System.Collections.Generic;
using jData.events;
using fastJSON;

namespace IxroVex.TormeraEvents
{
    public partial class MessageNotificationsHandler
    {
        /// <summary>
        /// Keys come from GetMapKey, and every access locks on this dictionary.
        /// </summary>
        private readonly Dictionary<String, MessageEventDelegate> messageListeners = new Dictionary<String, MessageEventDelegate>();

        /// <summary>
        /// Starts empty, so the first message with a non-empty session is treated as a new session.
        /// </summary>
        private string lastSessionId = String.Empty;

        /// <summary>
        /// Null means there is no baseline, and the next number in the same session is accepted
        /// without a gap check.
        /// </summary>
        private int? lastSequenceNumber = 0;

        public Action OnEventsSequenceNumberMismatch { private get; set; }

        public Action<GetMultipleLocalTracks> OnGetLocalTracks { private get; set; }

        public string TormeraSessionId { get; set; }


        public MessageNotificationsHandler()
        {
            OnEventsSequenceNumberMismatch = null;
            OnGetLocalTracks = null;
            TormeraSessionId = null;
        }

        public void AddMessageListener(string functionality, string resourceId, MessageEventDelegate listener)
        {
            string key = GetMapKey(functionality, resourceId);
            lock (messageListeners)
            {
                if (!messageListeners.ContainsKey(key))
                {
                    // Creating the key with a null value lets the += below start the multicast
                    // chain, since combining null with a delegate gives that delegate.
                    messageListeners[key] = null;
                }
                messageListeners[key] += listener;
            }
        }

        public void RemoveMessageListener(string functionality, string resourceId, MessageEventDelegate listener)
        {
            string key = GetMapKey(functionality, resourceId);
            lock (messageListeners)
            {
                if (messageListeners.ContainsKey(key))
                {
                    // Removing the last listener leaves the key holding a null delegate rather
                    // than deleting the key.
                    messageListeners[key] -= listener;
                }
            }
        }


        /// <summary>
        /// Any exception from parsing, sequence checking or HandleEvents is logged together with
        /// the body and then swallowed, so one bad message does not stop later ones.
        /// </summary>
        public void MessagesListener(string fromJid, string messageBody)
        {
            // The message should be JSON data only - convert from JSON and check data equivalency
            if (!String.IsNullOrEmpty(messageBody))
            {
                try
                {
                    var eventList = JSON.Instance.ToObject<EventList>(messageBody);
                    if (eventList == null)
                    {
                        BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logError, 
                            String.Format("Reset SequenceNumbers: fastJSON failed to parse the message"));
                        // Clearing the number means a later message in the same session is not
                        // reported as a gap.
                        lastSequenceNumber = null;
                    }
                    // Messages whose session differs from the current Tormera session are dropped
                    // without a sequence check.
                    if (eventList != null && !String.IsNullOrEmpty(TormeraSessionId) &&
                        TormeraSessionId.Equals(eventList.session))
                    {
                        BelsaTra.Utils.Logger.Instance()
                        .WriteLog(BelsaTra.Utils.LogLevels.logDEBUGALL,
                              "Received TormeraEvents.Message from [" + fromJid + "]:\n" + messageBody);

                        CheckSequenceNumberOfEvents(eventList);

                        if (HandleEvents(eventList))
                        {
                            // log the event messages only on full success
                            BelsaTra.Utils.Logger.serverEventsLog.Debug(messageBody);
                        }

                    }
                }
                catch (Exception e)
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logError,
                        "BAD TormeraEvents.Message from [" + fromJid + "]: " + e.Message);
                    BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logDEBUG,
                        "BAD TormeraEvents.Message body:\n" + messageBody);
                }
            }
        }

        /// <summary>
        /// Null parts become empty strings, so ("wishlist", null) and ("wishlist", "") share the
        /// key "wishlist::".
        /// </summary>
        private string GetMapKey(string functionality, string resourceId)
        {
            if (functionality == null)
            {
                functionality = "";
            }
            if (resourceId == null)
            {
                resourceId = "";
            }
            return functionality + "::" + resourceId;
        }

        private void CheckSequenceNumberOfEvents(EventList eventList)
        {
            if (!lastSessionId.Equals(eventList.session))
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logDEBUG, 
                    "TormeraEvents.SequenceNumbers: NewSession: " + lastSessionId + " -> " + eventList.session);
                // A new session takes the server's number as the baseline without a gap check. If
                // the message has no number, the previous baseline is kept.
                lastSessionId = String.IsNullOrEmpty(eventList.session) ? String.Empty : eventList.session;
                if (eventList.sequenceNumber.HasValue)
                {
                    lastSequenceNumber = eventList.sequenceNumber.Value;
                }
                else
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logWarn, 
                        "TormeraEvents.SequenceNumbers: NO sequence numbers from server");
                }
            }
            else
            {
                if (eventList.sequenceNumber.HasValue)
                {
                    int sequenceNumber = eventList.sequenceNumber.Value;
                    // Example: with 7 stored, 8 passes. If 10 then follows 8, the gap 8 -> 10 is
                    // logged and the mismatch callback is raised.
                    if (lastSequenceNumber.HasValue && sequenceNumber != lastSequenceNumber.Value + 1)
                    {
                        BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logError, "TormeraEvents.SequenceNumbers: GAP in sequence numbers: " + lastSequenceNumber + " -> " + sequenceNumber);
                        // pass Event Sequence Number Mismatch event
                        if (OnEventsSequenceNumberMismatch != null)
                        {
                            OnEventsSequenceNumberMismatch();
                        }
                    }
                    // Stored even after a gap, so an 11 following the 10 counts as contiguous and
                    // the gap is reported only once.
                    lastSequenceNumber = sequenceNumber;
                }
            }

        }
    }
}
