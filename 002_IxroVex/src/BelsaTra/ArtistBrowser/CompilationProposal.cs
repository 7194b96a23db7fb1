/*
 * Turns a server compilation into a proposal that keeps the whole compilation, takes its image
 * from the cover URL, and builds its wish from the compilation's UID, name and tracks navigation
 * URL.
 */
using jData.media;

namespace BelsaTra.ArtistBrowser
{
    public class CompilationProposal : SearchProposalItem
    {
        public enum eSpecialItemType
        {
            none,
            special_similarTo,
            special_genre,
            special_radioHistory
        }
        /// <summary>
        /// Public field that stays at none unless a caller marks the proposal as one of the special
        /// kinds.
        /// </summary>
        public CompilationProposal.eSpecialItemType SpecialItemType = eSpecialItemType.none;

        public Compilation Compilation { get; private set; }

        public CompilationProposal(Compilation compilation)
            : base(ProposalType.Compilation)
        {
            Compilation = compilation;
            CompilationName = compilation.compilation;
            SearchProposal_DisplayText = compilation.compilation;
            // Copying the UID into both fields makes Equals tell compilations apart by it.
            this.ArtistUid = compilation.compilationUID;
            this.TrackUid = compilation.compilationUID;
        }

        public override string ImgUrl
        {
            get { return this.Compilation.coverUrl; }
        }

        protected override Wishlist.BaseWish createWishItem()
        {
            return new Wishlist.CompilationWish(this.Compilation.compilationUID, this.Compilation.compilation, this.Compilation.tracksNavigationUrl);
        }
    }
}
