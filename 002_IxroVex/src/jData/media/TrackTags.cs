namespace jData.media
{
    /// <summary>
    /// The tags of a track.
    /// </summary>
    public class TrackTags
    {
        public string trackUID;
        public string title;
        public string artist;
        public string artistUID;
        /// <summary>Seconds.</summary>
        public int duration;
    }
}
