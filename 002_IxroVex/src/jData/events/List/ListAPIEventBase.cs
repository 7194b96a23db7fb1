namespace jData.events.List
{
    /// <summary>
    /// A change of a server list at a revision.
    /// </summary>
    public class ListAPIEventBase : TormeraAPIEventBase
    {
        public int revision;
    }
}
