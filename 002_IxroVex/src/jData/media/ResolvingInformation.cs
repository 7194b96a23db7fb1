namespace jData.media
{
    /// <summary>
    /// How a search result was resolved.
    /// </summary>
    public class ResolvingInformation
    {
    }
}
