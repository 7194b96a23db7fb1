namespace jData.broadcast.radio
{
    /// <summary>
    /// A track a station played.
    /// </summary>
    public class TrackHistoryListItem : ListItem
    {
        public jData.media.Track track;
    }
}
