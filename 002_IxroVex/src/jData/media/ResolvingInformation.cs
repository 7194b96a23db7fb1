namespace jData.media
{
    /// <summary>
    /// How a search result was resolved.
    /// </summary>
    public class ResolvingInformation
    {
        /// <summary>The address the plugin found the result's media at.</summary>
        public string url;
    }
}
