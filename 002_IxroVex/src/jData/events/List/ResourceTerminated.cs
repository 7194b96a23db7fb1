namespace jData.events.List
{
    /// <summary>
    /// The resource ended and shows nothing any more.
    /// </summary>
    public class ResourceTerminated : TormeraAPIEventBase
    {
    }
}
