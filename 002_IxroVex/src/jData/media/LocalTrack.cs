namespace jData.media
{
    /// <summary>
    /// A track of the user's own collection.
    /// </summary>
    public class LocalTrack : ListItem
    {
        public string artist;
        public string title;
        public string path;
        /// <summary>Seconds.</summary>
        public int duration;
        public bool IsVideo;
    }
}
