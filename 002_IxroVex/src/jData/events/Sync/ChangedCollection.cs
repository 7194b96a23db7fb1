namespace jData.events.Sync
{
    /// <summary>
    /// A synchronized collection changed.
    /// </summary>
    public class ChangedCollection : TormeraAPIEventBase
    {
        public string collection;
    }
}
