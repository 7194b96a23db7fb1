namespace jData.events.mediaload
{
    /// <summary>
    /// A media load entry.
    /// </summary>
    public class MedialoadItem
    {
    }
}
