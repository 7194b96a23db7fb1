namespace jData.broadcast.radio
{
    /// <summary>
    /// Banned stations.
    /// </summary>
    public class BlackListView : BrowseListView
    {
    }
}
