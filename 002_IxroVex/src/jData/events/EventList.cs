using System.Collections.Generic;

namespace jData.events
{
    /// <summary>
    /// One pushed message: the events of a session in sequence.
    /// </summary>
    public class EventList
    {
        public string session;
        /// <summary>One more than the previous message's; null when the server sends none.</summary>
        public int? sequenceNumber;
        public List<TormeraAPIEventBase> events;
    }
}
