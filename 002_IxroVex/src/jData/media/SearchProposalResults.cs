using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Proposals for a typed search text.
    /// </summary>
    public class SearchProposalResults
    {
        public List<Artist> artists;
        public List<Track> tracks;
        public List<Compilation> compilations;
    }
}
