/*
 * Base type for search proposals: it holds the proposal kind, display text and identifying
 * strings, and compares proposals by kind and IDs. It implements the wish interface by caching a
 * wish item that each subclass builds on first request. Two static helpers look up an artist or an
 * artist's track and wrap the result as a proposal, or return null.
 */
using System;
using Wishlist;
using NewArtistBrowser;

namespace BelsaTra.ArtistBrowser
{
    public abstract class SearchProposalItem : IEquatable<SearchProposalItem>, IWishableItem
    {
        public SearchProposalItem(ProposalType type)
        {
            SearchProposalType = type;

            // Every text field starts as an empty string, so a field that a subclass leaves unset
            // stays empty rather than null.
            SearchProposal_DisplayText = string.Empty;
            ArtistUid = string.Empty;
            TrackUid = string.Empty;
            ArtistName = string.Empty;
            TrackTitle = string.Empty;
            CompilationName = string.Empty;
        }

        public ProposalType SearchProposalType { get; private set; }
        public string SearchProposal_DisplayText { get; protected set; }

        public override string ToString()
        {
            return String.Format("SearchProposalItem[Type={0}, Text={1}]", SearchProposalType, this.SearchProposal_DisplayText);
        }

        public string ArtistUid { get; protected set; }
        public string TrackUid { get; protected set; }
        public string ArtistName { get; protected set; }
        public string TrackTitle { get; protected set; }
        public string CompilationName { get; protected set; }

        public bool Equals(SearchProposalItem other)
        {
            if (other == null) return false;
            // Display text and names other than CompilationName take no part in the comparison.
            // String.Compare is case-sensitive here, so "abc" and "ABC" differ.
            return (this.SearchProposalType == other.SearchProposalType)
                && String.Compare(this.ArtistUid, other.ArtistUid) == 0
                && String.Compare(this.TrackUid, other.TrackUid) == 0
                && String.Compare(this.CompilationName, other.CompilationName) == 0;
        }
        public abstract string ImgUrl
        {
            get;
        }
        private bool isWished;

        bool IWishableItem.isWished()
        {
            return isWished;
        }

        void IWishableItem.setWished(bool wished)
        {
            isWished = wished;
        }

        Wishlist.BaseWish wishItem;
        BaseWish IWishableItem.getWishItem()
        {
            // Built on first request and then reused, so every later call returns the same wish
            // object.
            if (wishItem == null) wishItem = this.createWishItem();
            return wishItem;
        }

        protected abstract BaseWish createWishItem();


        public static ArtistProposal getArtistProposalFromCacheOrServer(string artistName)
        {
            if (!string.IsNullOrEmpty(artistName))
            {
                var artistData = ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistDataByName_Synch(artistName, null);
                // No proposal is returned unless the lookup yields a non-empty artist UID.
                if (!string.IsNullOrEmpty(artistData.ArtistUID))
                {
                    return new ArtistProposal(artistData);
                }
            }
            return null;
        }

        public static ArtistTrackProposal getArtistTrackProposalFromServer(string artistName, string trackTitle)
        {
            jData.media.Track trackProposal = IxroVex.TormeraServerAPI.ArtistBrowserAPI.getArtistTrack(artistName, trackTitle);
            // Returns null when the server returns no track.
            if (trackProposal != null) return new ArtistTrackProposal(trackProposal);
            return null;
        }
    }
}
