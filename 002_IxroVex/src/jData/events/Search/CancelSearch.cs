namespace jData.events.Search
{
    /// <summary>
    /// Cancels a search.
    /// </summary>
    public class CancelSearch : TormeraAPIEventBase
    {
        public string searchId;
    }
}
