namespace jData.broadcast.tv
{
    /// <summary>
    /// Where an episode plays from.
    /// </summary>
    public class EpisodeDownload
    {
        public string url;
        /// <summary>"x,y,width,height" of the video area.</summary>
        public string viewport;
    }
}
