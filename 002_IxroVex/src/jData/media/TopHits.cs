namespace jData.media
{
    /// <summary>
    /// A top-hits group.
    /// </summary>
    public class TopHits : ListItem
    {
        public string title;
        public string artist;
    }
}
