using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Tracks the search sources found.
    /// </summary>
    public class TrackSearchResults
    {
        public List<TrackSearchResult> data;
    }
}
