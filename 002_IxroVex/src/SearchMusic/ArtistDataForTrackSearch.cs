/*
 * Wraps an Artist list item as a group in track search results that is not wishable as a track. It
 * exposes the artist to the wishlist through IWishableItem, building one ArtistWish on first
 * request from the stored UID and trimmed name.
 */
using System;
using jData.media;
using IxroVex.Utils;
using Wishlist;

namespace SearchMusic
{
    public class ArtistDataForTrackSearch : SearchMusicGroupBase, IWishableItem
    {
        private ArtistWish artistWish = null;
        private string artistUid = string.Empty;
        public ArtistDataForTrackSearch(Artist artist)
            : base(artist, false)
        {
            // A null or empty artist name becomes an empty string; any other name has its
            // surrounding whitespace trimmed.
            this.Artist = string.IsNullOrEmpty(artist.artist) ? string.Empty : artist.artist.Trim();
            this.artistUid = artist.artistUID;
        }
      
        public override string ToString()
        {
            return "SearchArtist[" + Artist + "]";
        }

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
            if (null == artistWish)
            {
                artistWish = new ArtistWish(this.artistUid, this.Artist);
            }

            return artistWish;
        }
    }
}
