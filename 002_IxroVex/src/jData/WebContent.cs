namespace jData
{
    /// <summary>
    /// Web widget addresses of a stream or an artist.
    /// </summary>
    public class WebContent
    {
        public string twitterWidgetUrl;
        public string facebookWidgetUrl;
    }
}
