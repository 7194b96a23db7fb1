namespace jData.media
{
    /// <summary>
    /// A track known to the server.
    /// </summary>
    public class Track : ListItem
    {
        public string trackUID;
        public string title;
        public string artist;
        public string artistUID;
        public string trackNr;
        /// <summary>Seconds.</summary>
        public int duration;
        /// <summary>Popularity from 0 to 1.</summary>
        public double importance;
        public string coverURL;
        public bool moreAvailable;
        public bool wasExpanded;
    }
}
