namespace jData.media
{
    /// <summary>
    /// Static information about an artist.
    /// </summary>
    public class ArtistExtended
    {
        public WebContent webContent;
    }
}
