namespace jData.broadcast.podcast
{
    /// <summary>
    /// An episode in a podcast's episode list.
    /// </summary>
    public class EpisodeDetailListItem : ListItem
    {
        public PodcastEpisode episode;
    }
}
