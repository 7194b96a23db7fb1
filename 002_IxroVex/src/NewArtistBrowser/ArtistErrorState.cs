namespace NewArtistBrowser
{
    /// <summary>
    /// Why an artist lookup found nothing, and the name it was about.
    /// </summary>
    public class ArtistErrorState
    {
        public VisualArtistBrowserErrorType ArtistError { get; set; }
        public string ArtistErrorAditionalInfo { get; set; }
    }
}
