using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Genres the server knows.
    /// </summary>
    public class GenreResultSet
    {
        public List<Genre> data;
    }
}
