/*
 * Wraps an artist returned by the server, from either of two data shapes, as a search proposal.
 * Its display text is the artist name, its image is the cover URL, and its wish item is an artist
 * wish built from the UID and name.
 */
using NewArtistBrowser;

namespace BelsaTra.ArtistBrowser
{
    public class ArtistProposal : SearchProposalItem
    {
        /// <summary>
        /// Builds the shared EmptyProposal once. It keeps the base class's empty strings and has a
        /// null cover URL and navigation URL.
        /// </summary>
        static ArtistProposal()
        {
            EmptyProposal = new ArtistProposal();
        }

        public static ArtistProposal EmptyProposal { get; private set; }

        private ArtistProposal() : base(ProposalType.Artist) { }

        public ArtistProposal(jData.media.Artist serverData) : base(ProposalType.Artist)
        {
            SearchProposal_DisplayText = serverData.artist;
            ArtistUid = serverData.artistUID;
            ArtistName = serverData.artist;
            CoverUrl = serverData.coverUrl;
            TracksNavigationUrl = serverData.tracksNavigationUrl;
        }

        public ArtistProposal(ArtistData serverData) : base(ProposalType.Artist)
        {
            SearchProposal_DisplayText = serverData.ArtistName;
            ArtistUid = serverData.ArtistUID;
            ArtistName = serverData.ArtistName;
            CoverUrl = serverData.ImageUriString;
            TracksNavigationUrl = serverData.TracksNavigationUrl;
        }

        public string TracksNavigationUrl { get; private set; }
        public string CoverUrl { get; private set; }

        protected override Wishlist.BaseWish createWishItem()
        {
            return new Wishlist.ArtistWish(this.ArtistUid, this.ArtistName);
        }

        public override string ImgUrl
        {
            get { return this.CoverUrl; }
        }
    }
}
