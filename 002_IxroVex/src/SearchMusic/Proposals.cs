using System;

namespace SearchMusic
{
    /// <summary>
    /// Kinds of proposals a search box asks the server for, and how an artist browser starts.
    /// </summary>
    [Flags]
    public enum Proposals
    {
        ARTIST = 1,
        TRACK = 2,
        TRACK_ANYARTIST = 4,
        COMPILATION = 8,
        STATION = 16,
        All = ARTIST | TRACK | TRACK_ANYARTIST | COMPILATION | STATION,
        /// <summary>
        /// Album names are looked up among the compilations.
        /// </summary>
        PROPOSAL_COMPILATIONS = COMPILATION,
        ShowArtistInitiallyOnly = 32,
        ShowArtistByWish = 64,
        ShowArtistBrowser = 128,
        ShowCompilationsBrowser = 256
    }
}
