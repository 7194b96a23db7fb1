namespace jData.broadcast.radio
{
    /// <summary>
    /// One favorites list.
    /// </summary>
    public class FavoriteListView : BrowseListView
    {
    }
}
