namespace jData.broadcast.radio
{
    /// <summary>
    /// A station stream in a list, with what it plays now.
    /// </summary>
    public class StreamListItem : ListItem
    {
        public Stream stream;
        public TrackTagsPlayingOnStream currentlyPlaying;
    }
}
