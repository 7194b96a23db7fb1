/*
 * A server artist as a list entry, with plain public fields and no logic.
 */
namespace jData.media
{
    /// <summary>
    /// An artist.
    /// </summary>
    public class Artist : ListItem
    {
        public string artistUID;
        public string artist;
        public string coverUrl;
        public string tracksNavigationUrl;
        public bool moreAvailable;
    }
}
