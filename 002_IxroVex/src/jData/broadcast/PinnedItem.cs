namespace jData.broadcast
{
    /// <summary>
    /// A label pinned to the pin bar.
    /// </summary>
    public class PinnedItem : Label
    {
    }
}
