namespace jData.broadcast.podcast
{
    /// <summary>
    /// The detail view of one podcast.
    /// </summary>
    public class SinglePodcastView : jData.broadcast.ListView
    {
        public PodcastListItem data;
    }
}
