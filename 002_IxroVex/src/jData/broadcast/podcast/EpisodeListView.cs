using System.Collections.Generic;

namespace jData.broadcast.podcast
{
    /// <summary>
    /// The episodes of one podcast.
    /// </summary>
    public class EpisodeListView : jData.broadcast.ListView
    {
        public List<EpisodeDetailListItem> data;
    }
}
