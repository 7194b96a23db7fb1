/*
 * Holds the search-results view state for binding: result counts, the first artist's cover,
 * search-running flags, recordability, menu-item states and a per-search log ID. UpdateSearchLogId
 * stamps a new ID for each search. The GUI, background and cancel setters all pass that ID to
 * SetIsSearching, which applies an update only if its ID starts with the current one, under the
 * same lock used for ID changes, and then recomputes IsSearching. UpdateRecordableEnabledState
 * must run before UpdateDropdownMenuButton_Visibilty, because the dropdown is hidden whenever the
 * selection is not recordable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using BelsaTra;
using BelsaTra.Utils;
using IxroVex;
using IxroVex.Utils;
using jData;
using jData.media;
using System.Windows;

namespace SearchMusic
{
    public class SearchResultsDataModel : SearchMusicDataModelBase
    {
        public SearchResultsDataModel()
        {
            // While SearchLogId is empty, any non-empty log ID starts with it, so search-state
            // updates are accepted until the first UpdateSearchLogId.
            this.SearchLogId = string.Empty;
        }

        /// <summary>
        /// -1 marks a count not yet set. Both count setters also notify SearchResultsCount so the
        /// combined text refreshes.
        /// </summary>
        private int visibleResultsCount = -1;
        public int VisibleResultsCount
        {
            set { SetAndNotify(ref this.visibleResultsCount, value, "VisibleResultsCount", "SearchResultsCount"); }
        }

        private int totalResultsCount = -1;
        public int TotalResultsCount
        {
            set { SetAndNotify(ref this.totalResultsCount, value, "TotalResultsCount", "SearchResultsCount"); }
        }

        public string SearchResultsCount
        {
            get
            {
                // Example: visible 12 and total 40 give "12/40". If either is still -1 the result
                // is "0", while after clearing both are 0 and give "0/0".
                if (this.visibleResultsCount < 0 || this.totalResultsCount < 0) return "0";
                return String.Format("{0}/{1}", this.visibleResultsCount, this.totalResultsCount);
            }
        }

        public void setFirstArtistCoverUrl(string coverUrl)
        {
            // A null or empty URL leaves the current cover in place.
            if (string.IsNullOrEmpty(coverUrl)) return;

            // The image is created on the UI dispatcher and assigned later, not before this method
            // returns.
            UIDispatcher.BeginInvoke(() =>
            {
                FirstArtistCover = new CachedImage(coverUrl, false);
            });
        }
        private CachedImage firstArtistCover;
        public CachedImage FirstArtistCover
        {
            get { return this.firstArtistCover; }
            private set { SetAndNotify(ref this.firstArtistCover, value, "FirstArtistCover"); }
        }

        /// <summary>
        /// Inputs to IsSearching; they are written only inside SetIsSearching under lock(this).
        /// </summary>
        bool isGuiSearchRunning;
        bool isBackgroundSearchRunning;
        bool isSearchCancelledByTheUser;

        /// <summary>
        /// Counter behind the numbers in SearchLogId, advanced with Interlocked.Increment.
        /// </summary>
        int globalSearchIdGenerator;

        public void SetGuiSearchRunning(bool isGuiSearching, string logId)
        {
            // Passing null for the other two flags leaves them unchanged; the next two wrappers
            // work the same way.
            this.SetIsSearching(isGuiSearching, null, null, logId);
        }

        public void SetBackgroundSearchRunning(bool isBgSearching, string logId)
        {
            this.SetIsSearching(null, isBgSearching, null, logId);
        }

        public void SetSearchCancelledByTheUser(bool userHasCancelled, string logId)
        {
            this.SetIsSearching(null, null, userHasCancelled, logId);
        }

        void SetIsSearching(bool? isGuiSearching, bool? isBgSearching, bool? userHasCancelled, string logId)
        {
            var lastIsSearching = this.IsSearching;
            var sb = new StringBuilder(256);
            sb.Append(logId).Append(" SetIsSearching: ");

            // The same lock guards SearchLogId in UpdateSearchLogId, so the ID check and the flag
            // changes see one consistent ID.
            lock (this)
            {
                // Only updates from the current search pass. An ID from an earlier search no
                // longer starts with SearchLogId and changes nothing, and a null or empty ID is
                // always refused.
                if (!string.IsNullOrEmpty(logId) && logId.StartsWith(this.SearchLogId))
                {
                    sb.Append("GUI.searching:").Append(this.isGuiSearchRunning);
                    // The GUI flag is applied first, so the background check below sees its new
                    // value.
                    if (isGuiSearching.HasValue) { this.isGuiSearchRunning = isGuiSearching.Value; sb.Append("->").Append(this.isGuiSearchRunning); }
                    sb.Append(", BG.searching:").Append(this.isBackgroundSearchRunning);
                    if (isBgSearching.HasValue)
                    {
                        // When the background search ends while no GUI search runs, the cancel
                        // flag is cleared, overriding any value the caller passed. For example,
                        // cancelled true, GUI false and background going from true to false leave
                        // cancelled false.
                        if ((!this.isGuiSearchRunning) && (this.isBackgroundSearchRunning) && (!isBgSearching.Value))
                        {
                            userHasCancelled = false;
                        }

                        this.isBackgroundSearchRunning = isBgSearching.Value;
                        sb.Append("->").Append(this.isBackgroundSearchRunning);

                        if (this.isBackgroundSearchRunning && this.isSearchCancelledByTheUser) Logger.Instance().WriteLog(LogLevels.WARN, logId + " SetIsSearching: User Cancelled, BUT BG search STILL running");
                    }
                    sb.Append(", user.cancelled:").Append(this.isSearchCancelledByTheUser);
                    if (userHasCancelled.HasValue) { this.isSearchCancelledByTheUser = userHasCancelled.Value; sb.Append("->").Append(this.isSearchCancelledByTheUser); }

                    // Example: GUI false, background true and cancelled true give false; clearing
                    // cancelled makes it true.
                    IsSearching = (this.isBackgroundSearchRunning || this.isGuiSearchRunning) && !this.isSearchCancelledByTheUser;
                }
                else
                {
                    // For a stale update, the flags and IsSearching stay as they were and the log
                    // records the current ID.
                    sb.Append("LOG ID has changed to: ").Append(this.SearchLogId);
                }
                sb.Append(" => SEARCH RUNNING: ").Append(IsSearching);
            }

            // Logged outside the lock, with the before and after values of each flag touched.
            Logger.Instance().WriteLog(LogLevels.DEBUG, sb.ToString());
        }

        public override void clearSearchDataModel(bool alsoClearAlbums)
        {
            base.clearSearchDataModel(alsoClearAlbums);
            // The counts are set through their setters so that SearchResultsCount is notified as
            // well.
            this.VisibleResultsCount = 0;
            this.TotalResultsCount = 0;
            this.FirstArtistCover = null;
        }

        bool waitingForPluginsInitialization = true;
        public bool WaitingForPluginsInitialization
        {
            get { return waitingForPluginsInitialization; }
            set { SetAndNotify(ref waitingForPluginsInitialization, value, "WaitingForPluginsInitialization"); }
        }


        bool isSearchTrackOrArtistEnabled;
        public bool IsSearchTrackOrArtistEnabled
        {
            get { return isSearchTrackOrArtistEnabled; }
            set { SetAndNotify(ref isSearchTrackOrArtistEnabled, value, "IsSearchTrackOrArtistEnabled"); }
        }
        bool isAddToMOPEnabled;
        public bool IsAddToMOPEnabled
        {
            get { return this.isAddToMOPEnabled; }
            set { SetAndNotify(ref isAddToMOPEnabled, value, "IsAddToMOPEnabled"); }
        }

        public bool IsCurrentSelectionRecordable
        {
            get { return this.isCurrentSelectionRecordable; }
            set { SetAndNotify(ref this.isCurrentSelectionRecordable, value, "IsCurrentSelectionRecordable"); }
        }

        public void UpdateSearchBtnText_for_ChartsTab(IList<SearchMusicItemBase> allSelected)
        {
            // The button takes the artist only when exactly one item is selected and it is not a
            // show-all item. No selection, several items or a show-all item restore the default
            // text.
            if ((allSelected != null) && (allSelected.Count == 1) && (!(allSelected[0] is ShowAllResultsOfGroupItem)))
                SearchBtnText_for_Search_ChartsTab = allSelected[0].Artist;
            else
                SearchBtnText_for_Search_ChartsTab = SearchMusicDataModelBase.DefaulSearchBtnText_for_Search_ChartsTab;
        }

        bool isCurrentSelectionRecordable;
        public void UpdateRecordableEnabledState(
            IList<SearchResultData> selectedSearchResult,
            IList<SearchResultData> allSearchresult)
        {
            // (1) in Album or Compilation-Mode it makes no sence to record only selected tracks
            //     - rec is enabled if album/comp is selected and there are tracks in the combined list (no matter if anything is highlighted)
            //     - also disabled for AllAlbum-item, because this would record all albums (which happens to be available in the combined list but isn't the idea)
            // (2) otherwise it is possible to record selected tracks (only rec-able tracks)

            if (IsAlbumOrCompilationSelectedAndActive)
            {
                // If neither the compilation list nor the album list is the active selection, the
                // flag keeps its previous value.
                if (IsActiveSelection_CompilationList)
                    IsCurrentSelectionRecordable = (this.CurrentSelectedAndFocusedCompilation != null)
                                                    && (allSearchresult != null)
                                                    && (allSearchresult.Count > 0);
                else if (IsActiveSelection_AlbumList)
                    IsCurrentSelectionRecordable = (this.CurrentSelectedAndFocusedAlbum != null)
                                                    && (!this.CurrentSelectedAndFocusedAlbum.IsAllAlbum)
                                                    && (allSearchresult != null)
                                                    && (allSearchresult.Count > 0);
            }
            else
            {
                // A null selection or an inactive track list disables recording.
                if (IsActiveSelection_TrackList && (selectedSearchResult != null))
                {
                    // ignore all SearchResult items that are listed in the collection
                    // only enable recording if at least one item is an online track

                    IsCurrentSelectionRecordable = selectedSearchResult.Any(
                            searchResultData => !searchResultData.IsMusicCollectionSearchResult);
                }
                else
                {
                    IsCurrentSelectionRecordable = false;
                }
            }

            // Add-to-MOP always follows the recordable flag just computed.
            IsAddToMOPEnabled = this.IsCurrentSelectionRecordable;
        }

        public void UpdateDropdownMenuButton_Visibilty(IList<SearchMusicItemBase> searchResultList)
        {
            // Reads IsCurrentSelectionRecordable, so call UpdateRecordableEnabledState first.
            IsDropdownMenuButton_Visible = true;

            if (!this.IsCurrentSelectionRecordable)
            {
                IsDropdownMenuButton_Visible = false;
                return;
            }

            if (searchResultList != null)
            {
                bool wasExpanded = false;

                bool onlyAudios = true;
                // The scan stops at the first video track or the first expanded group; items of
                // other types are skipped.
                foreach (var trackObj in searchResultList)
                {
                    if (trackObj is SearchResultData)
                    {
                        if ((trackObj as SearchResultData).IsVideo)
                        {
                            onlyAudios = false;
                            break;
                        }
                    }
                    else
                    {
                        if (trackObj is SearchMusicGroupBase)
                        {
                            if ((trackObj as SearchMusicGroupBase).WasExpanded)
                            {
                                wasExpanded = true;
                                break;
                            }
                        }
                    }
                }

                // Example: [audio, audio] hides the button, while [audio, expanded group] or
                // [audio, video] shows it.
                IsDropdownMenuButton_Visible = (!onlyAudios) || wasExpanded;
            }
            else
            {
                // A null list hides the button.
                IsDropdownMenuButton_Visible = false;
            }
        }

        bool onlyAudioSearchresultSelected;
        public bool OnlyAudioSearchresultSelected
        {
            get { return this.onlyAudioSearchresultSelected; }
            set { SetAndNotify(ref this.onlyAudioSearchresultSelected, value, "OnlyAudioSearchresultSelected"); }
        }

        bool menuItemRecordNormallyVisible;
        public bool MenuItemRecordNormallyVisible
        {
            get { return this.menuItemRecordNormallyVisible; }
            set
            {
                SetAndNotify(ref this.menuItemRecordNormallyVisible, value, "MenuItemRecordNormallyVisible");
            }
        }

        bool menuItemStopRecordVisible;
        public bool MenuItemStopRecordVisible
        {
            get { return this.menuItemStopRecordVisible; }
            set
            {
                SetAndNotify(ref this.menuItemStopRecordVisible, value, "MenuItemStopRecordVisible");
            }
        }

        bool menuItemRecordAudioVisible;
        public bool MenuItemRecordAudioVisible
        {
            get { return this.menuItemRecordAudioVisible; }
            set
            {
                SetAndNotify(ref this.menuItemRecordAudioVisible, value, "MenuItemRecordAudioVisible");
            }
        }

        bool menuItemPlayStopEnabled;
        public bool MenuItemPlayStopEnabled
        {
            get { return this.menuItemPlayStopEnabled; }
            set { SetAndNotify(ref this.menuItemPlayStopEnabled, value, "MenuItemPlayStopEnabled"); }
        }

        object menuItemPlayStopHeader = string.Empty;
        public object MenuItemPlayStopHeader
        {
            get { return this.menuItemPlayStopHeader; }
            set { SetAndNotify(ref this.menuItemPlayStopHeader, value, "MenuItemPlayStopHeader"); }
        }

        bool menuItemLinkToPlayerEnabled;
        public bool MenuItemLinkToPlayerEnabled
        {
            get { return this.menuItemLinkToPlayerEnabled; }
            set { SetAndNotify(ref this.menuItemLinkToPlayerEnabled, value, "MenuItemLinkToPlayerEnabled"); }
        }

        public string SearchLogId { get; private set; }

        public void UpdateSearchLogId()
        {
            // Interlocked.Increment gives each call its own number, even when called from several
            // threads.
            var logId = Interlocked.Increment(ref this.globalSearchIdGenerator);

            var proposalText = String.Empty;
            if (this.CurrentSearchProposal != null)
            {
                proposalText = this.CurrentSearchProposal.SearchProposal_DisplayText;
            }
            if (string.IsNullOrEmpty(proposalText))
            {
                // Placeholder used when there is no proposal or its display text is empty.
                proposalText = "SEARCH STRING IS UNKNOWN";
            }

            lock (this)
            {
                // Example: call number 3 for proposal "A - T" gives "[SRCH.3:A - T]". Once it is
                // set, SetIsSearching refuses updates that carry the older ID.
                this.SearchLogId = String.Concat("[SRCH.", logId, ":", proposalText.Trim(), "]");
            }
        }

        public override EAudioVideo ConvertSelectedMediaTypeTo_RealPluginType()
        {
            // VIDEO maps to VIDEO; any other filter value, audio included, searches all plugins.
            EAudioVideo sPluginsToSearch = EAudioVideo.ALL;
            //convert between our popular convention to the rest of the project
            if (this.Filter.AudioVideo == EAudioVideo.VIDEO)
                sPluginsToSearch = EAudioVideo.VIDEO;
            else
                sPluginsToSearch = EAudioVideo.ALL;  //search on all plug-ins

            return sPluginsToSearch;
        }
    }
}
