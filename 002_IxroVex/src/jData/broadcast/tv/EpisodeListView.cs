using System.Collections.Generic;

namespace jData.broadcast.tv
{
    /// <summary>
    /// The episodes of one program.
    /// </summary>
    public class EpisodeListView : jData.broadcast.ListView
    {
        public List<ListItem> data;
    }
}
