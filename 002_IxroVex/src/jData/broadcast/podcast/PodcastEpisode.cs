/*
 * Holds one podcast episode's server fields, with the publication date kept as display text.
 */
namespace jData.broadcast.podcast
{
    /// <summary>
    /// One podcast episode.
    /// </summary>
    public class PodcastEpisode
    {
        public string episodeUID;
        public string episodeName;
        public string episodeDescription;
        public string displayPubDate;
    }
}
