namespace jData.broadcast.radio
{
    /// <summary>
    /// Radio search results.
    /// </summary>
    public class SearchListView : BrowseListView
    {
    }
}
