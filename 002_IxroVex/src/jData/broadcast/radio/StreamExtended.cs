namespace jData.broadcast.radio
{
    /// <summary>
    /// Static information about a stream.
    /// </summary>
    public class StreamExtended
    {
        public WebContent webContent;
    }
}
