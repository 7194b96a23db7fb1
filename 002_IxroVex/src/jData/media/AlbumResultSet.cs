using System.Collections.Generic;

namespace jData.media
{
    /// <summary>
    /// Albums the server found.
    /// </summary>
    public class AlbumResultSet
    {
        public List<Album> data;
    }
}
