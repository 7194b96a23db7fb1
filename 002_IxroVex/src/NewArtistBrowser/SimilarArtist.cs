namespace NewArtistBrowser
{
    /// <summary>
    /// An artist similar to another one, as handed to an ISimilarArtistsReceiver.
    /// </summary>
    public class SimilarArtist
    {
    }
}
