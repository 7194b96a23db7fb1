namespace IxroVex
{
    /// <summary>
    /// A podcast or one of its episodes in the item display or the player.
    /// </summary>
    public class Podcast_LivingItemDisplayData : LivingItemDisplayData
    {
        private ePodcastType podcastType;
        private string podcastEpisodePublishDate, podcastFirstEpisode;

        public Podcast_LivingItemDisplayData(string broadcastUID, string podcastUID, string episodeUID, string originResource, string path, string navigationUrl)
            : base(broadcastUID, originResource, path, navigationUrl)
        {
            PodcastUID = podcastUID;
            // A podcast without a chosen episode plays as the podcast itself.
            PlayableEpisodeUID = string.IsNullOrEmpty(episodeUID) ? podcastUID : episodeUID;
        }

        public string PodcastUID { get; private set; }
        public string PlayableEpisodeUID { get; private set; }

        public ePodcastType PodcastType { get { return podcastType; } set { SetAndNotify(ref podcastType, value, "PodcastType"); } }
        public string PodcastEpisodePublishDate { get { return podcastEpisodePublishDate; } set { SetAndNotify(ref podcastEpisodePublishDate, value, "PodcastEpisodePublishDate"); } }
        public string PodcastFirstEpisode { get { return podcastFirstEpisode; } set { SetAndNotify(ref podcastFirstEpisode, value, "PodcastFirstEpisode"); } }

        public void setFavoredState(bool favored)
        {
            IsFavored = favored;
        }
    }
}
