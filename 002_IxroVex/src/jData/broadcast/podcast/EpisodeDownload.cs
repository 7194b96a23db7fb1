namespace jData.broadcast.podcast
{
    /// <summary>
    /// A podcast episode to download or play.
    /// </summary>
    public class EpisodeDownload
    {
        public string podcastUID;
        public string podcastName;
        public string episodeUID;
        public string episodeName;
        public string episodeDescription;
        public string url;
        /// <summary>"audio", "video", "html" or "undefined".</summary>
        public string mediaType;
        public string web;
        public string logo;
    }
}
