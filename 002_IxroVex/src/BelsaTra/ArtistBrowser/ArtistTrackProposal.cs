/*
 * Turns a server track into a track-of-an-artist proposal that has no image and wishes for the
 * track by its UID, artist and title.
 */
using System;
using jData.media;

namespace BelsaTra.ArtistBrowser
{
    public class ArtistTrackProposal : SearchProposalItem
    {
        public ArtistTrackProposal(Track track) : base(ProposalType.ArtistTrack)
        {
            // Example: artist "A" and title "T" give "A - T"; with an empty or null artist, only
            // the title is shown.
            this.SearchProposal_DisplayText = String.IsNullOrEmpty(track.artist)
                                                    ? track.title
                                                    : track.artist + " - " + track.title;
            ArtistUid = track.artistUID;
            TrackUid = track.trackUID;

            ArtistName = track.artist;
            TrackTitle = track.title;
        }

        protected override Wishlist.BaseWish createWishItem()
        {
            return new Wishlist.TrackWish(this.TrackUid, this.ArtistName, this.TrackTitle);
        }

        public override string ImgUrl
        {
            get { return null; }
        }
    }
}
