using System.Collections.Generic;

namespace jData.broadcast.podcast
{
    /// <summary>
    /// The episodes of the subscribed podcasts.
    /// </summary>
    public class SubscribedEpisodes
    {
        public List<EpisodeDownload> episodes;
    }
}
