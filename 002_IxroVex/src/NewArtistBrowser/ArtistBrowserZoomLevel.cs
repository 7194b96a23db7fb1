/*
 * Three zoom steps for the artist browser; Minimum is 0 and the default.
 */
namespace NewArtistBrowser
{
    public enum ArtistBrowserZoomLevel
    {
        Minimum,
        Middle,
        Maximum
    }
}
