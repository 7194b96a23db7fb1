using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Tracks the server found.
    /// </summary>
    public class TrackResultSet
    {
        public List<Track> data;
    }
}
