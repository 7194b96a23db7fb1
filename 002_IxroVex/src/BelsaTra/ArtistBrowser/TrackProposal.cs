/*
 * Wraps a server track as a proposal with no image. Its wish carries the track UID and title with
 * an empty artist, because no artist is taken from the track.
 */
using jData.media;

namespace BelsaTra.ArtistBrowser
{
    public class TrackProposal : SearchProposalItem
    {
        public TrackProposal(Track track) : base(ProposalType.Track)
        {
            SearchProposal_DisplayText = track.title;
            TrackTitle = track.title;
            TrackUid = track.trackUID;
        }

        protected override Wishlist.BaseWish createWishItem()
        {
            return new Wishlist.TrackWish(this.TrackUid, string.Empty, this.TrackTitle);
        }

        public override string ImgUrl
        {
            get { return null; }
        }
    }
}
