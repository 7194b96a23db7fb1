namespace jData.broadcast.podcast
{
    /// <summary>
    /// An episode with its podcast.
    /// </summary>
    public class EpisodeListItem : ListItem
    {
        public Podcast podcast;
        public PodcastEpisode episode;
        /// <summary>1 when subscribed.</summary>
        public int isSubscribed;
    }
}
