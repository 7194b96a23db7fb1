namespace jData.events.List
{
    /// <summary>
    /// The list changed as a whole and must be fetched again.
    /// </summary>
    public class RefreshList : ListAPIEventBase
    {
    }
}
