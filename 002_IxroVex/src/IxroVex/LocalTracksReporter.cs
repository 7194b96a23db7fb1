using System;
using System.Collections.Generic;
using IxroVex.TormeraServerAPI;
using jData.events;
using jData.media;

namespace IxroVex
{
    /// <summary>
    /// Gathers the local tracks found for one GetMultipleLocalTracks event and sends them to the
    /// server in one partial index upload, under the event's functionality and resource.
    /// </summary>
    public class LocalTracksReporter
    {
        private const string purpose = "getMultipleLocalTracks";

        private readonly DateTime timeInfo;
        private readonly List<LocalTrackForUpload> items = new List<LocalTrackForUpload>();
        private TormeraAPIEventBase evt;

        public LocalTracksReporter(DateTime timeInfo)
        {
            this.timeInfo = timeInfo;
        }

        /// <summary>
        /// The list the lookups for the event append to; the same list on every call.
        /// </summary>
        public List<LocalTrackForUpload> getItems(TormeraAPIEventBase evt)
        {
            this.evt = evt;
            return items;
        }

        public void sendTracksDataToServer(string deviceId)
        {
            UserMediaAPI.partialIndexUpload(timeInfo, evt.functionality, evt.resource, purpose, deviceId, items);
        }
    }
}
