/*
 * A wished track; its "Artist - Title" text is what isSameWish compares, ignoring case, when a UID
 * is not valid.
 */
namespace Wishlist
{
    /// <summary>
    /// A wished track.
    /// </summary>
    public class TrackWish : BaseWish
    {
        public TrackWish(string wishUid, string artist, string title)
            : base(wishUid, artist)
        {
            Title = title;
        }

        public string Title { get; private set; }

        public override string ToString()
        {
            return Artist + " - " + Title;
        }
    }
}
