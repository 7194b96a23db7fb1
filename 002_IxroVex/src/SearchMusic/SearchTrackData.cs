/*
 * Turns a server track into a list row with a cleaned artist and title, an optional two-digit
 * track number, a display title built from flags, a hit rank from the track's importance, and a
 * track wish created on first request.
 */
using System;
using jData.media;
using Wishlist;

namespace SearchMusic
{
    public class SearchTrackData : SearchMusicGroupBase, IWishableItem
    {
        string trackUid = string.Empty;

        public SearchTrackData(Track track, string artistFromProposal, bool showTrackNumber, bool showArtist)
            : base(track, true)
        {
            // An empty track artist falls back to the proposal's artist, which is used untrimmed.
            this.Artist = string.IsNullOrEmpty(track.artist) ? artistFromProposal : track.artist.Trim();
            this.Title = string.IsNullOrEmpty(track.title) ? string.Empty : track.title.Trim();
            Int32 sequenceNr;
            // A missing or unparsable number becomes -1, and only numbers above 0 set TrackNumber;
            // for example, "7" gives "07".
            if (!Int32.TryParse(track.trackNr, out sequenceNr)) sequenceNr = -1;
            if (sequenceNr > 0)
                this.TrackNumber = string.Format("{0:00}", sequenceNr);

            var prefix = String.Empty;
            if (showTrackNumber && (sequenceNr > 0)) prefix = this.TrackNumber + " ";
            var artistTitle = String.Empty;
            if (showArtist && !String.IsNullOrEmpty(this.Artist)) artistTitle = this.Artist + " - ";
            // Example: with both flags on, number 7, artist "A" and title "T" give "07 A - T".
            this.TitlePrefixedWithSequenceNumber = (prefix + artistTitle + this.Title).Trim();
            // Example: importance 0.75 gives HitRank 750 and IsHit true, while 0.5 gives 500 and
            // false.
            this.HitRank = (int)(track.importance * 1000);
            this.IsHit = track.importance >= MIN_IMPORTANCE_FOR_IS_HIT;
            this.trackUid = track.trackUID;
            this.WasExpanded = track.wasExpanded;
        }

        public string TitlePrefixedWithSequenceNumber { get; private set; }
        public bool IsHit { get; private set; }
        const double MIN_IMPORTANCE_FOR_IS_HIT = 0.75;
        public int HitRank { get; private set; }

        public override string ToString()
        {
            return "SearchTrack[" + this.TrackNumber + ". " + this.Artist + " - " + this.Title + "]";
        }

        TrackWish trackWish;

        bool IWishableItem.isWished()
        {
            return IsWished;
        }

        void IWishableItem.setWished(bool wished)
        {
            IsWished = wished;
        }

        BaseWish IWishableItem.getWishItem()
        {
            if(trackWish==null)trackWish = new TrackWish(trackUid, this.Artist, this.Title);
            return trackWish;
        }

    }
}
