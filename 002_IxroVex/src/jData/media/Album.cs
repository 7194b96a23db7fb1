namespace jData.media
{
    /// <summary>
    /// An album of an artist.
    /// </summary>
    public class Album : ListItem
    {
        public string albumUID;
        public string name;
        public string year;
        public string coverUrl;
        /// <summary>Popularity from 0 to 1.</summary>
        public double importance;
        public string tracksNavigationUrl;
    }
}
