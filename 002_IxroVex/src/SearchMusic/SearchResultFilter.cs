/*
 * Holds a bindable set of search filter options that are loaded from the search config and written
 * back to it. Setters raise change notifications for data binding. Most setters act only when the
 * value really changes, and apart from FilterText they also persist the new value to the config.
 * Equals decides whether two filters would query the server differently, and Clone produces the
 * copy that a search snapshot keeps.
 */
using System.Collections.Generic;
using ManagedConfig;
using ManagedInterfaces;

namespace SearchMusic
{
    public class SearchResultFilter : BindableObject, System.IEquatable<SearchResultFilter>
    {
        private bool exactMatch;
        private string target;
        private bool showOnlyTopHits;
        private bool hideRareMatches;

        private string filterText = string.Empty;
        private EAudioVideo audioVideo = EAudioVideo.ALL;
        private bool showTracksFromMusicCollection = true;
        /// <summary>
        /// Kept as a set so that Equals can compare plugins without regard to order.
        /// </summary>
        private HashSet<string> enabledPlugins = new HashSet<string>();


        public SearchResultFilter()
        {
            // When no config instance exists, the field defaults stay: exact match, top hits and
            // rare-match hiding off, music-collection tracks on, and AudioVideo ALL.
            if (CSearchMusicConfig.Instance != null)
            {
                exactMatch = CSearchMusicConfig.Instance.IsSearchResultsExactMatching;
                showTracksFromMusicCollection = CSearchMusicConfig.Instance.IsTracksFromMusicCollectionAllowed;
                showOnlyTopHits = CSearchMusicConfig.Instance.IsShowingOnlyTopHits;
                hideRareMatches = CSearchMusicConfig.Instance.IsHidingRareMatches;

                // A stored value of 2 is replaced by 0 and written back to the config before it is
                // applied.
                if (CSearchMusicConfig.Instance.MusicClipsTypeFilter == 2)
                {
                    CSearchMusicConfig.Instance.MusicClipsTypeFilter = 0;
                }

                // Going through AudioVideoInteger maps any value outside 0..2 to ALL. The
                // AudioVideo setter writes to the config only if the value differs from the
                // current ALL.
                AudioVideoInteger = CSearchMusicConfig.Instance.MusicClipsTypeFilter;
            }

            ResultsOrder = EResultsOrder.IMPORTANCE;
        }

        public EResultsOrder ResultsOrder { get; set; }
        public bool BestOnly { get; set; }

        public string FilterText
        {
            get { return filterText; }
            set
            {
                // In the UI we got just one text box for artist and track filter, thus combining the two filters to one text
                string result = string.IsNullOrEmpty(value) ? string.Empty : value.Trim().ToLower();
                if (!string.Equals(filterText, result))
                {
                    filterText = result;
                    Notify("FilterText");
                }
            }
        }

        /// <summary>
        /// Returns false only for VIDEO, so ALL and AUDIO both count as music tracks.
        /// </summary>
        public bool IsMusicTracks   // Bindable from WPF for "Audios" tab to decide whether to show bitrate and similarity columns or not (showing them for videos too is not needed)
        {
            get
            {
                if (AudioVideo == EAudioVideo.VIDEO)
                    return false;

                return true;
            }
        }

        public EAudioVideo AudioVideo
        {
            get { return audioVideo; }
            // Three notifications are raised because AudioVideoInteger and IsMusicTracks are both
            // derived from this value. The new value is also saved to the config as an integer.
            private set
            {
                if (audioVideo != value)
                {
                    audioVideo = value;
                    Notify("AudioVideo");
                    Notify("AudioVideoInteger");
                    Notify("IsMusicTracks");
                    if (CSearchMusicConfig.Instance != null)
                    {
                        CSearchMusicConfig.Instance.MusicClipsTypeFilter = (int)value;
                    }
                }
            }
        }

        public int AudioVideoInteger
        {
            get { return (int)audioVideo; }
            set
            {
                // Only 0, 1 and 2 are cast directly. Any other value, e.g. 5 or -1, resets
                // AudioVideo to ALL.
                if (value >= 0 && value <= 2)
                {
                    AudioVideo = (EAudioVideo)value;
                }
                else
                {
                    AudioVideo = EAudioVideo.ALL;
                }
            }
        }

        public bool ExactMatch
        {
            get { return exactMatch; }
            set
            {
                if (exactMatch != value)
                {
                    exactMatch = value;
                    CSearchMusicConfig.Instance.IsSearchResultsExactMatching = exactMatch;
                    Notify("ExactMatch");
                }
            }
        }

        public bool ShowTracksFromMusicCollection
        {
            get { return showTracksFromMusicCollection; }
            set
            {
                if (showTracksFromMusicCollection != value)
                {
                    showTracksFromMusicCollection = value;
                    CSearchMusicConfig.Instance.IsTracksFromMusicCollectionAllowed = showTracksFromMusicCollection;
                    Notify("ShowTracksFromMusicCollection");
                }
            }
        }

        public string Target
        {
            get { return target; }
            set
            {
                if (target != value)
                {
                    target = value;
                    CSearchMusicConfig.Instance.Target = target;
                    Notify("Target");
                }
            }
        }

        public bool ShowOnlyTopHits
        {
            get { return showOnlyTopHits; }
            set
            {
                if (showOnlyTopHits != value)
                {
                    showOnlyTopHits = value;
                    CSearchMusicConfig.Instance.IsShowingOnlyTopHits = showOnlyTopHits;
                    Notify("ShowOnlyTopHits");
                }
            }
        }

        public bool HideRareMatches
        {
            get { return hideRareMatches; }
            set
            {
                if (hideRareMatches != value)
                {
                    hideRareMatches = value;
                    CSearchMusicConfig.Instance.IsHidingRareMatches = hideRareMatches;
                    Notify("HideRareMatches");
                }
            }
        }

        public IEnumerable<string> EnabledPlugins
        {
            get { return enabledPlugins; }
            // Each assignment builds a new HashSet from the sequence, which also drops duplicate
            // names.
            set { enabledPlugins = new HashSet<string>(value); }
        }

        public SearchResultFilter Clone()
        {
            // This is a shallow copy. The copy shares the enabledPlugins set with the original
            // until EnabledPlugins is assigned on one of them.
            return MemberwiseClone() as SearchResultFilter;
        }

        /// <summary>
        /// ResultsOrder, BestOnly and Target are not compared. Text is compared after
        /// normalization, and plugins are compared with SetEquals, which ignores order.
        /// </summary>
        public bool Equals(SearchResultFilter other)
        {
            if (other == null ||
                audioVideo != other.audioVideo ||
                exactMatch != other.exactMatch ||
                showTracksFromMusicCollection != other.showTracksFromMusicCollection ||
                showOnlyTopHits != other.showOnlyTopHits ||
                this.hideRareMatches != other.hideRareMatches)
            {
                return false;
            }

            if (!string.Equals(filterText, other.filterText))
            {
                return false;
            }
            return enabledPlugins.SetEquals(other.enabledPlugins);
        }
    }
}
