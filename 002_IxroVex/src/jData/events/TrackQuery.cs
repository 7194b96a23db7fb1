namespace jData.events
{
    /// <summary>
    /// One artist and title to look up.
    /// </summary>
    public class TrackQuery
    {
        public string artist;
        public string title;
    }
}
