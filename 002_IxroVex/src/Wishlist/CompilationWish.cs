/*
 * An album wish with the artist fixed to string.Empty, so a compilation titled Hits prints as " -
 * Hits", the text isSameWish compares when a UID is not valid.
 */
using System.Collections.Generic;

namespace Wishlist
{
    /// <summary>
    /// A wished compilation; its artist is empty.
    /// </summary>
    public class CompilationWish : AlbumWish
    {
        public CompilationWish(string wishUid, string compilation, string tracksNavigationUrl)
            : base(wishUid, string.Empty, compilation, null, tracksNavigationUrl)
        {
        }

        public CompilationWish(string wishUid, string compilation, List<TrackWish> trackWishes, string tracksNavigationUrl)
            : base(wishUid, string.Empty, compilation, trackWishes, tracksNavigationUrl)
        {
        }
    }
}
