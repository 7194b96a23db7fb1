namespace NewArtistBrowser
{
    /// <summary>
    /// The error of the last artist lookup and the name it concerned, for the error message.
    /// </summary>
    public class ArtistErrorState
    {
        public VisualArtistBrowserErrorType ArtistError { get; set; }
        public string ArtistErrorAditionalInfo { get; set; }
    }
}
