/*
 * Error states of the visual artist browser; None, at 0, means no error.
 */
namespace NewArtistBrowser
{
    public enum VisualArtistBrowserErrorType
    {
        None,
        UnknownArtist,
        ServerError,
        Initializing,
        SearchFilterUnknownArtist,
        AllArtistsFiltered
    }
}
