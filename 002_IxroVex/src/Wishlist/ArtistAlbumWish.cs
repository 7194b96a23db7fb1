/*
 * A wished album tied to an artist. Both constructors hand everything to AlbumWish; the one
 * without tracks passes null, which AlbumWish replaces with an empty list.
 */
using System.Collections.Generic;

namespace Wishlist
{
    /// <summary>
    /// A wished album of an artist.
    /// </summary>
    public class ArtistAlbumWish : AlbumWish
    {
        public ArtistAlbumWish(string wishUid, string artist, string album, string tracksNavigationUrl)
            : base(wishUid, artist, album, null, tracksNavigationUrl)
        {
        }

        public ArtistAlbumWish(string wishUid, string artist, string album, List<TrackWish> trackWishes, string tracksNavigationUrl)
            : base(wishUid, artist, album, trackWishes, tracksNavigationUrl)
        {
        }
    }
}
