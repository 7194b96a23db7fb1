namespace jData.broadcast.radio
{
    /// <summary>
    /// The favorites lists manager.
    /// </summary>
    public class FavoritesListView : BrowseListView
    {
    }
}
