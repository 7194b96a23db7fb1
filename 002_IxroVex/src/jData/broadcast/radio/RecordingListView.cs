namespace jData.broadcast.radio
{
    /// <summary>
    /// Stations recording now.
    /// </summary>
    public class RecordingListView : BrowseListView
    {
    }
}
