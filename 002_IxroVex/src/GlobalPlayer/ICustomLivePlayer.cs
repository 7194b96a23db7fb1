namespace GlobalPlayer
{
    /// <summary>
    /// A tab that plays its own items (search results, library, capture); the player hands the
    /// item to it instead of reading the source itself.
    /// </summary>
    public interface ICustomLivePlayer
    {
        /// <summary>
        /// Returns whether playback of the item started.
        /// </summary>
        bool PlayItem(object item);
    }
}
