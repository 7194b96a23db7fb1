namespace jData.broadcast.tv
{
    /// <summary>
    /// A TV program list.
    /// </summary>
    public class BrowseListView : jData.broadcast.BrowseListView
    {
    }
}
