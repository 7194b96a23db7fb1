using System.Collections.Generic;

namespace Wishlist
{
    /// <summary>
    /// A wished album: an artist album or a compilation (which has no artist). The tracks are
    /// known only when the wish was built from the wishlist; the navigation URL leads to them.
    /// </summary>
    public abstract class AlbumWish : BaseWish
    {
        protected AlbumWish(string wishUid, string artist, string album, List<TrackWish> trackWishes, string tracksNavigationUrl)
            : base(wishUid, artist)
        {
            Title = album;
            TrackWishes = trackWishes ?? new List<TrackWish>();
            TracksNavigationUrl = tracksNavigationUrl;
        }

        public string Title { get; private set; }

        public IEnumerable<TrackWish> TrackWishes { get; private set; }

        public string TracksNavigationUrl { get; private set; }

        public override string ToString()
        {
            return Artist + " - " + Title;
        }
    }
}
