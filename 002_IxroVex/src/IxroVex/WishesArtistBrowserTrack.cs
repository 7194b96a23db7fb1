/*
 * Wraps one track for the wishes browser list. Both constructors copy artist, title, duration,
 * importance and track number into properties and build a display string. The object also answers
 * the wishlist and music-organizer interfaces: those members route into IsTrackWished and
 * IsTrackInMO, and getWishItem creates a TrackWish on first use and caches it.
 */
using System;
using jData.media;
using GlobalPlayer;
using ManagedInterfaces;
using Wishlist;

namespace IxroVex
{
    public class WishesArtistBrowserTrack : PlayableItem, IWishableItem, IArtistTrackInMO
    {
        private Track trackInfo;
        private string trackNumber;
        private bool isTrackWished = false;
        private bool isTrackInMO;
        private TrackWish trackWish = null;

        public string TrackArtist { get; private set; }
        public string TrackTitle { get; private set; }
        public int DurationInSeconds { get; private set; }
        public string TrackDisplayText { get; private set; }
        public double TrackImportance { get; private set; }

        public bool IsTrackWished
        {
            get { return isTrackWished; }
            set { SetAndNotify(ref isTrackWished, value, "IsTrackWished"); }
        }

        public bool IsTrackInMO
        {
            get { return isTrackInMO; }
            set { SetAndNotify(ref isTrackInMO, value, "IsTrackInMO"); }
        }

        public WishesArtistBrowserTrack(TrackTags trackTags)
        {
            // Only artist, title, the two UIDs and duration are copied from the tags, and the
            // display text is built in Compilation style.
            trackInfo = new Track();
            trackInfo.artist = trackTags.artist;
            trackInfo.title = trackTags.title;
            trackInfo.artistUID = trackTags.artistUID;
            trackInfo.trackUID = trackTags.trackUID;
            trackInfo.duration = trackTags.duration;

            TrackArtist = trackInfo.artist;
            TrackTitle = trackInfo.title;
            // Negative durations become zero, so -5 gives 0 while 180 stays 180.
            DurationInSeconds = trackInfo.duration > 0 ? trackInfo.duration : 0;
            TrackImportance = trackInfo.importance;
            trackNumber = trackInfo.trackNr;

            SetDisplayText(WishAlbumTrackType.Compilation);
        }

        public WishesArtistBrowserTrack(Track trackInfo, WishAlbumTrackType trackType)
        {
            this.trackInfo = trackInfo;

            TrackArtist = trackInfo.artist;
            TrackTitle = trackInfo.title;
            DurationInSeconds = trackInfo.duration > 0 ? trackInfo.duration : 0;
            TrackImportance = trackInfo.importance;
            trackNumber = trackInfo.trackNr;

            SetDisplayText(trackType);
        }

        /// <summary>
        /// Builds TrackDisplayText once, starting from null; += on a null string just appends. With
        /// track number 3, artist A and title T, Compilation gives "3. A - T", AllAlbum gives "T",
        /// and NormalAlbum or any unlisted type gives "3. T". An empty number or artist drops its
        /// part.
        /// </summary>
        private void SetDisplayText(WishAlbumTrackType trackType)
        {
            switch (trackType)
            {
                case WishAlbumTrackType.Compilation:
                    if (!String.IsNullOrEmpty(trackNumber))
                        TrackDisplayText = trackNumber + ". ";
                    if (!String.IsNullOrEmpty(TrackArtist))
                        TrackDisplayText += TrackArtist + " - ";
                    TrackDisplayText += TrackTitle;
                    break;
                case WishAlbumTrackType.AllAlbum:
                    TrackDisplayText = TrackTitle;
                    break;
                default:
                case WishAlbumTrackType.NormalAlbum:
                    if (!String.IsNullOrEmpty(trackInfo.trackNr))
                        TrackDisplayText = trackNumber + ". ";
                    TrackDisplayText += TrackTitle;
                    break;
            }
        }

        public Track getTrackInfo()
        {
            return trackInfo;
        }

        #region IWishableItem Member

        bool IWishableItem.isWished()
        {
            return IsTrackWished;
        }

        void IWishableItem.setWished(bool wished)
        {
            IsTrackWished = wished;
        }

        BaseWish IWishableItem.getWishItem()
        {
            // Created lazily from the track UID, artist and title and then reused, so later calls
            // return the same TrackWish even if the wished state changes.
            if (trackWish == null && trackInfo != null)
                trackWish = new TrackWish(trackInfo.trackUID, TrackArtist, TrackTitle);
            return trackWish;
        }

        #endregion

        #region IArtistTrackInMO Members

        string IArtistTrackInMO.getArtist()
        {
            return TrackArtist;
        }

        string IArtistTrackInMO.getTitle()
        {
            return TrackTitle;
        }

        void IArtistTrackInMO.setIsAlreadyInMO()
        {
            // Only ever sets the flag to true; nothing in this class clears it.
            IsTrackInMO = true;
        }

        #endregion
    }
}
