/*
 * Holds a podcast's server data; isVideo tells a video podcast from others by comparing mediaType
 * with "video".
 */
namespace jData.broadcast.podcast
{
    /// <summary>
    /// A podcast.
    /// </summary>
    public class Podcast
    {
        public string podcastUID;
        public string podcastName;
        public string podcastDescription;
        public string author;
        public string language;
        public string logo;
        public int episodeCount;
        public string mediaType;

        /// <summary>
        /// An exact, case-sensitive match, so a null or other mediaType counts as not video.
        /// </summary>
        public bool isVideo()
        {
            return mediaType == "video";
        }
    }
}
