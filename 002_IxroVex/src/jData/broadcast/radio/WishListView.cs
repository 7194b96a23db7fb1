namespace jData.broadcast.radio
{
    /// <summary>
    /// Stations hunting wishes.
    /// </summary>
    public class WishListView : BrowseListView
    {
    }
}
