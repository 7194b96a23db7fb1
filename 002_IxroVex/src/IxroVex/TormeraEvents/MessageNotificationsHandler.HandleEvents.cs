/*
 * Dispatches a received EventList either to the single OnGetLocalTracks callback or to the
 * listeners kept in the shared messageListeners map under a key built by GetMapKey. The map is
 * read under its lock, but listeners run outside it.
 */
using System;
using jData.events;

namespace IxroVex.TormeraEvents
{
    public partial class MessageNotificationsHandler
    {
        /// <summary>
        /// Hands every event of the list to the listeners of its "functionality::resource" key;
        /// GetMultipleLocalTracks goes to OnGetLocalTracks. A listener's exception is not caught
        /// here. True when every event found a receiver.
        /// </summary>
        private bool HandleEvents(EventList eventList)
        {
            // A message with no list at all counts as unhandled, so the caller gets false.
            if (eventList.events == null)
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logWarn, "TormeraEvents: message without events");
                return false;
            }
            bool allHandled = true;
            foreach (TormeraAPIEventBase tormeraEvent in eventList.events)
            {
                if (tormeraEvent == null)
                {
                    // A null entry makes the result false, but the remaining events are still
                    // dispatched.
                    allHandled = false;
                    continue;
                }
                if (tormeraEvent is GetMultipleLocalTracks)
                {
                    // Copying the delegate first means an unsubscribe on another thread cannot
                    // null it between the check and the call.
                    Action<GetMultipleLocalTracks> onGetLocalTracks = OnGetLocalTracks;
                    if (onGetLocalTracks != null)
                    {
                        onGetLocalTracks((GetMultipleLocalTracks)tormeraEvent);
                        // When no OnGetLocalTracks handler is set, the event falls through to the
                        // keyed lookup below.
                        continue;
                    }
                }
                string key = GetMapKey(tormeraEvent.functionality, tormeraEvent.resource);
                MessageEventDelegate listeners;
                // Only the lookup holds the lock, so a slow listener does not block other threads
                // that register listeners.
                lock (messageListeners)
                {
                    messageListeners.TryGetValue(key, out listeners);
                }
                if (listeners == null)
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logDEBUG,
                        "TormeraEvents: no listener for " + key + " (" + tormeraEvent.GetType().Name + ")");
                    allHandled = false;
                    continue;
                }
                listeners(tormeraEvent);
            }
            return allHandled;
        }
    }
}
