namespace PostProcessing
{
    /// <summary>
    /// A podcast episode as the post-processing queue sees it while downloading it.
    /// </summary>
    public interface IPodcastItem4PPQ
    {
        string getEpisodeUID();

        string getDescription();

        bool recordAsAudio();

        /// <summary>
        /// The queue tells the item the url it downloads from.
        /// </summary>
        void setDownloadUrl(string url);
    }
}
