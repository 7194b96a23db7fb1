namespace jData.media
{
    /// <summary>
    /// A track found by a search source.
    /// </summary>
    public class TrackSearchResult : ListItem
    {
        public string title;
        /// <summary>"audio" or "video".</summary>
        public string av;
        /// <summary>Seconds.</summary>
        public int? duration;
        /// <summary>0 to 100.</summary>
        public double? rating;
    }
}
