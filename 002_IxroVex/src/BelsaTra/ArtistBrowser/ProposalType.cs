namespace BelsaTra.ArtistBrowser
{
    /// <summary>
    /// Here we know different types of Proposals, which can be automatically created by Pluggins
    /// </summary>
    public enum ProposalType
    {
        /// <summary>
        /// The comments give the text form of each proposal.
        /// </summary>
        Artist = 0,              // ArtistName
        Track = 1,               // ArtistName - TrackName
        Compilation = 2,         // ArtistName - CompilationArtistName
        /// <summary>
        /// The text form matches Artist even though the type differs.
        /// </summary>
        ArtistTrack = 3,         // ArtistName
        RadioStation = 4,
    }
}
