namespace jData.broadcast.radio
{
    /// <summary>
    /// The radio home view.
    /// </summary>
    public class HomeListView : BrowseListView
    {
    }
}
