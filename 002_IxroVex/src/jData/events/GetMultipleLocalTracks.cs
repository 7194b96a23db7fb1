using System.Collections.Generic;

namespace jData.events
{
    /// <summary>
    /// Asks for the local tracks matching the queries.
    /// </summary>
    public class GetMultipleLocalTracks : TormeraAPIEventBase
    {
        public List<TrackQuery> trackQueries;
    }
}
