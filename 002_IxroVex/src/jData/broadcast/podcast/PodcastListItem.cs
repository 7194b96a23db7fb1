namespace jData.broadcast.podcast
{
    /// <summary>
    /// A podcast with its latest episode.
    /// </summary>
    public class PodcastListItem : ListItem
    {
        public Podcast podcast;
        public PodcastEpisode latestEpisode;
        /// <summary>1 when subscribed.</summary>
        public int isSubscribed;
    }
}
