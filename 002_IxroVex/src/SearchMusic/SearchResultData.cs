/*
 * Represents one track row in search results, built either from a plugin's TrackSearchResult or
 * from a local collection LocalTrack, with text trimmed and rating normalised. Every row belongs
 * to a SearchMusicGroupBase parent that supplies the artist (for plugin results), the
 * more-available state and the expansion state. When the parent is wishable as a track, the parent
 * also holds the wish state. Visibility setters re-notify IsRaitingImageVisible, which is derived
 * from the parent's show-less flag and the best-only flag. Wish calls go to the parent when it is
 * wishable as a track; otherwise a TrackWish is created lazily for the row.
 */
using System;
using System.Collections.Generic;
using jData.media;
using BelsaTra;
using BelsaTra.Utils;
using jData;
using Wishlist;

namespace SearchMusic
{
    public class SearchResultData : SearchMusicItemBase, IWishableItem
    {
        bool isBestOnlyResult;
        bool buildForChartTab;
        /// <summary>
        /// A plain public field, so setting it raises no notification.
        /// </summary>
        public bool IsMixedItem;

        /// <summary>
        /// Requires a non-null parentGroup, which is dereferenced here. The artist comes from the
        /// group, not from the search result, and av must equal "video" in any letter case to mark
        /// a video. sourceURL is set to the plugin name, like Plugin.
        /// </summary>
        public SearchResultData(TrackSearchResult searchResult, SearchMusicGroupBase parentGroup, SearchPluginInfo pluginInfo, bool buildForChartTab = false, bool isBestOnly = false)
            : base(searchResult)
        {
            this.ParentGroup = parentGroup;
            this.TormeraItem = new SolneTor.ManagedItemState();
            this.Artist = string.IsNullOrEmpty(parentGroup.Artist) ? string.Empty : parentGroup.Artist;
            this.Title = string.IsNullOrEmpty(searchResult.title) ? string.Empty : searchResult.title.Trim();
            this.IsVideo = string.Equals(searchResult.av, "video", StringComparison.OrdinalIgnoreCase);
            this.DurationInSeconds = searchResult.duration.GetValueOrDefault(0);

            // The rating arrives as a percentage and is scaled to 0..1, then clamped. For example,
            // 85 gives 0.85, 150 gives 1.0, -5 gives 0.0, and a missing rating gives 0.0.
            this.Rating = searchResult.rating.GetValueOrDefault(0.0) / 100.0;
            if (this.Rating < 0.0)
                this.Rating = 0.0;
            else if (this.Rating > 1.0)
                this.Rating = 1.0;

            if (pluginInfo != null)
            {
                Plugin = pluginInfo.Name;
                sourceURL = pluginInfo.Name;
                FavIcon = pluginInfo.ImagePath;
                this.PluginSupportsQualityChoosing = pluginInfo.HasFunctionality_DownloadEx;
            }
            else
            {
                this.PluginSupportsQualityChoosing = false;
            }

            this.IsMusicCollectionSearchResult = false;
            this.Path = string.Empty;
            this.IsExtraInfoLoading = false;
            this.HasExtraInfoLoaded = false;
            this.IsPlayable = true;
            this.HasMoreAvailable = parentGroup.HasMoreAvailable;
            this.ShowMoreBtnOnSameListItem = false;

            this.buildForChartTab = buildForChartTab;
            // This goes through the property so the change notification also reaches
            // IsRaitingImageVisible.
            this.IsBestOnlyResult = isBestOnly;
        }

        public bool IsBestOnlyResult
        {
            get { return this.isBestOnlyResult; }
            // IsRaitingImageVisible reads this flag, so it is notified together with it.
            set { this.SetAndNotify(ref isBestOnlyResult, value, "IsBestOnlyResult", "IsRaitingImageVisible"); }
        }

        /// <summary>
        /// Builds a row for a local collection track. The track's own artist is used, falling back
        /// to the group's artist, and Path is taken from the track. Plugin fields are empty and the
        /// rating is 0. buildForChartTab and IsBestOnlyResult keep their default false values.
        /// </summary>
        public SearchResultData(LocalTrack localTrack, SearchMusicGroupBase parentGroup)
            : base(localTrack)
        {
            this.ParentGroup = parentGroup;
            this.TormeraItem = new SolneTor.ManagedItemState();
            this.Artist = string.IsNullOrEmpty(localTrack.artist) ? parentGroup.Artist : localTrack.artist;
            this.Title = string.IsNullOrEmpty(localTrack.title) ? string.Empty : localTrack.title.Trim();
            this.IsVideo = localTrack.IsVideo;
            this.DurationInSeconds = localTrack.duration;
            this.Rating = 0.0;
            this.Plugin = string.Empty;
            this.sourceURL = string.Empty;
            this.FavIcon = string.Empty;
            this.IsMusicCollectionSearchResult = true;
            this.Path = localTrack.path;
            this.IsExtraInfoLoading = false;
            this.HasExtraInfoLoaded = false;
            this.IsPlayable = true;
            this.HasMoreAvailable = parentGroup.HasMoreAvailable;
            this.ShowMoreBtnOnSameListItem = false;
        }

        private bool showMoreBtnOnSameListItem;
        public bool ShowMoreBtnOnSameListItem
        {
            get { return this.showMoreBtnOnSameListItem; }
            set
            {
                // Notifications are raised only on an actual change, so repeated assignments of
                // the same value stay silent.
                if (value != this.showMoreBtnOnSameListItem)
                {
                    this.showMoreBtnOnSameListItem = value;
                    Notify("ShowMoreBtnOnSameListItem");
                    Notify("IsRaitingImageVisible");
                }
            }
        }

        public SearchMusicGroupBase ParentGroup { get; private set; }

        public bool IsMusicCollectionSearchResult { get; private set; }
        public string Path { get; private set; }
        public double Rating { get; private set; }

        public string Plugin { get; set; }
        public string FavIcon { get; set; }
        public bool PluginSupportsQualityChoosing { get; private set; }

        public int DurationInSeconds { get; private set; }
        public SolneTor.ManagedItemState TormeraItem { get; private set; }

        public string Display
        {
            get
            {
                // On the chart tab an empty artist still leaves the separator: Artist "" with
                // Title "Song" gives "- Song" after Trim.
                if (this.buildForChartTab) return (this.Artist + " - " + this.Title).Trim();
                return this.Title;
            }
        }

        bool isTrackNumberVisible;
        public bool IsTrackNumberVisible
        {
            get { return isTrackNumberVisible; }
            set
            {
                if (value != isTrackNumberVisible)
                {
                    isTrackNumberVisible = value;
                    Notify("IsTrackNumberVisible");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties without notification; ExtraInfoBuilder sets them while it loads
        /// and stores extra info.
        /// </summary>
        public bool IsExtraInfoLoading { get; set; }

        public bool HasExtraInfoLoaded { get; set; }

        public override string ToString()
        {
            return "SearchResult[" + this.Artist + " - " + this.Title + "]";
        }

        TrackWish trackWish;

        bool IWishableItem.isWished()
        {
            // When the parent group is wishable as a track, the row and its group share the
            // group's wished flag instead of the row's own.
            if (ParentGroup.IsWishableAsTrack) return ParentGroup.IsWished;
            return IsWished;
        }

        void IWishableItem.setWished(bool wished)
        {
            if (ParentGroup.IsWishableAsTrack) ParentGroup.IsWished = wished;
            else IsWished = wished;
        }

        BaseWish IWishableItem.getWishItem()
        {
            var wishableItem = ParentGroup as IWishableItem;
            // Uses the group's wish only if the group is wishable as a track and also implements
            // IWishableItem. Otherwise a TrackWish with a fixed placeholder UID is built from
            // Artist and Title at the first call and reused.
            if ((wishableItem != null) && ParentGroup.IsWishableAsTrack) return wishableItem.getWishItem();

            if (trackWish == null) trackWish = new TrackWish("UNDEFINED_WISH_UID", this.Artist, this.Title);
            return trackWish;
        }


        private bool _isIndentedToLeft;
        public bool IsIndentedToLeft
        {
            get { return _isIndentedToLeft; }
            set
            {
                if (value != _isIndentedToLeft)
                {
                    _isIndentedToLeft = value;
                    Notify("IsIndentedToLeft");
                }
            }
        }

        /// <summary>
        /// Pushes the expansion state into the parent group and re-notifies rating visibility,
        /// which depends on the group's ShowLessBtnOnSameListItem.
        /// </summary>
        public void ParentGroup_WasExtendedChanged(bool wasExtened)
        {
            ParentGroup.WasExpanded = wasExtened;
            ParentGroup.ShowLessBtnOnSameListItem = wasExtened;
            Notify("IsRaitingImageVisible");
        }

        public bool IsRaitingImageVisible
        {
            get
            {
                // The group's show-less flag is checked before the best-only flag. A best-only row
                // therefore shows its rating while its group is expanded with a show-less button,
                // and hides it otherwise.
                if (ParentGroup != null && ParentGroup.ShowLessBtnOnSameListItem)
                    return true;

                if (IsBestOnlyResult) return false;

                // show rating for all other items
                return true;
            }
        }

        public string getTrackCoverUrl()
        {
            // A cover URL comes only from a parent whose ListItemData is a Track. Every other case
            // yields an empty string, never null.
            if ((ParentGroup != null) && (ParentGroup.ListItemData != null) && (ParentGroup.ListItemData is Track))
                return (ParentGroup.ListItemData as Track).coverURL;

            return string.Empty;
        }
    }
}
