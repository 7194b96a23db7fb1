using ManagedInterfaces;

namespace NewArtistBrowser
{
    /// <summary>
    /// State of an artist browser control.
    /// </summary>
    public class ArtistBrowserUserControlDataModel : BindableObject
    {
    }
}
