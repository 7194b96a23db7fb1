using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Artists the server found.
    /// </summary>
    public class ArtistResultSet
    {
        public List<Artist> data;
    }
}
