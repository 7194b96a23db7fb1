namespace jData.media
{
    /// <summary>
    /// A compilation (album without one artist, genre or chart).
    /// </summary>
    public class Compilation : ListItem
    {
        public string compilationUID;
        public string compilation;
        public string year;
        public string coverUrl;
        /// <summary>Popularity from 0 to 1.</summary>
        public double importance;
        public string tracksNavigationUrl;
    }
}
