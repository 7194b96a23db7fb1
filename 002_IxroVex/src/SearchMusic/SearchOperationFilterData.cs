/*
 * Takes a snapshot of the search inputs when a search starts, then decides whether the data
 * model's live state needs a new search and builds the server request. The constructor copies the
 * proposal, the album UID and a clone of the filter. It computes the ordering, best-only flag and
 * enabled plugins, then writes the ordering and plugins back into the model's live filter so both
 * agree. FilterDataHasChanged compares the live model with the snapshot and reports the first
 * difference it finds. BuildSearchRequestData turns the snapshot into a SearchRequestData. Plugin
 * choices come from the SearchPluginsStore shared with the caller.
 */
using System.Collections.Generic;

using IxroVex.TormeraServerAPI;

using BelsaTra.ArtistBrowser;
using BelsaTra.Utils;

namespace SearchMusic
{
    /// <summary>
    ///     Normally not all filter data is needed to perform a search operation.
    ///     Unchanged filter data never gives new search results, thus not necessary.
    ///     This class is a simple struct-like helper class with filter data, saved in the last search operation.
    ///     It is used to determine which search needs to be redone, and which updates of the filter are only local
    /// </summary>
    internal sealed class SearchOperationFilterData
    {
        /// <summary>
        /// Delay in milliseconds reported through timeoutMillis only when the filter text is the
        /// first difference found. Every other change reports 0.
        /// </summary>
        private const int LONG_REFRESH_TIMER_MILLIS = 3000;

        private readonly SearchPluginsStore pluginsStore;
        /// <summary>
        /// Copied into a new list at construction, so later selection changes in the store show up
        /// as a difference in FilterDataHasChanged.
        /// </summary>
        private IEnumerable<string> pluginsToSearch;

        public SearchProposalItem SearchProposal { get; private set; }
        public string SelectedAlbumUID { get; private set; }
        public SearchResultFilter Filter { get; private set; }

        public SearchOperationFilterData(SearchPluginsStore pluginsStore, SearchMusicDataModelBase dataModel)
        {
            this.pluginsStore = pluginsStore;

            SearchProposal = dataModel.CurrentSearchProposal;
            SelectedAlbumUID = dataModel.SafeGetAlbumUID();

            // Clone is a MemberwiseClone, so the plugin set would be shared at first. Assigning
            // EnabledPlugins two lines below builds a new HashSet, which separates the snapshot
            // from the model's filter.
            Filter = dataModel.Filter.Clone() as SearchResultFilter;
            Filter.ResultsOrder = ComputeResultOrdering(dataModel);
            Filter.BestOnly = ComputeResultByBEST(dataModel);
            Filter.EnabledPlugins = pluginsStore.GetPluginToFilter(dataModel.ConvertSelectedMediaTypeTo_RealPluginType());

            // Writing the computed values back keeps the model's filter in step with the snapshot.
            // Because Filter.Equals compares the plugin sets, this stops a fresh snapshot from
            // counting as changed at once.
            dataModel.Filter.ResultsOrder = Filter.ResultsOrder;
            dataModel.Filter.EnabledPlugins = Filter.EnabledPlugins;

            this.pluginsToSearch = new List<string>(pluginsStore.PluginsToSearch);
        }

        /// <summary>
        /// Checks run in a fixed order and the first difference wins: proposal, album, ordering,
        /// best-only, text, plugin set, then the remaining filter fields. If the model has no
        /// proposal or no filter, the result is false. If the snapshot lacks either one, the result
        /// is true.
        /// </summary>
        public bool FilterDataHasChanged(SearchMusicDataModelBase dataModel, out int timeoutMillis, out string logWhatChanged)
        {
            logWhatChanged = "NOTHING";
            timeoutMillis = 0;

            if (dataModel.CurrentSearchProposal == null || dataModel.Filter == null)
                return false;
            if (SearchProposal == null || Filter == null)
            {
                logWhatChanged = "SearchProposal or Filter NOT SET";
                return true;
            }

            if (!SearchProposal.Equals(dataModel.CurrentSearchProposal))
            {
                logWhatChanged = "SearchProposal has changed";
                return true;
            }
            if (!string.Equals(dataModel.SafeGetAlbumUID(), SelectedAlbumUID))
            {
                logWhatChanged = "Album has changed";
                return true;
            }

            if (ComputeResultOrdering(dataModel) != Filter.ResultsOrder)
            {
                logWhatChanged = "ResultsOrder has changed";
                return true;
            }
            if (ComputeResultByBEST(dataModel) != Filter.BestOnly)
            {
                logWhatChanged = "BestOnly has changed";
                return true;
            }

            if (!string.Equals(dataModel.Filter.FilterText, Filter.FilterText))
            {
                logWhatChanged = "Filter text has changed";
                timeoutMillis = LONG_REFRESH_TIMER_MILLIS;

                // still need to return here, because most likely more changes have accumulated in the meantime
                // and no point of refreshing results, since they don't change the results the same way the text does
                return true;
            }

            // Compared as sets, so a different order or duplicates in the store's list are not
            // counted as a change.
            var currentPluginNamesSet = new HashSet<string>(pluginsStore.PluginsToSearch);
            if (!currentPluginNamesSet.SetEquals(this.pluginsToSearch))
            {
                logWhatChanged = "Requested plugins have changed";
                return true;
            }

            // do the final check always - whether new server call is needed
            if (!Filter.Equals(dataModel.Filter))
            {
                logWhatChanged = "Other filter data has changed";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the snapshot and the store's current plugin selection feed the request. isNewSearch
        /// becomes dosearch.
        /// </summary>
        public SearchRequestData BuildSearchRequestData(string resourceId, bool isNewSearch)
        {
            SearchRequestData searchRequestData = new SearchRequestData();

            searchRequestData.resource = resourceId;
            searchRequestData.searchKind = "manual";
            // The enum name is lowercased, e.g. TRACKNUMBER becomes "tracknumber".
            searchRequestData.order = System.Enum.GetName(typeof(EResultsOrder), Filter.ResultsOrder).ToLower();

            // An ArtistTrackProposal gets unlimited results per source. Every other proposal,
            // including null, gets 4.
            int searchLimitPerPluginFor_DeepSearch = SearchProposal is ArtistTrackProposal ? int.MaxValue : 4;
            searchRequestData.limitPerSource = searchLimitPerPluginFor_DeepSearch;

            searchRequestData.searchSources.AddRange(pluginsStore.PluginsToSearch);
            searchRequestData.letsearchasneeded = true;
            searchRequestData.dosearch = isNewSearch;
            searchRequestData.targetSessionId = null;

            // Track proposals are never cut down. For other proposals, BestOnly gives a limit of
            // 1; for example, an ArtistProposal with BestOnly true sends limit 1.
            if (SearchProposal is ArtistTrackProposal || SearchProposal is TrackProposal)
            {
                searchRequestData.limit = int.MaxValue;
            }
            else
            {
                searchRequestData.limit = Filter.BestOnly ? 1 : int.MaxValue;
            }

            searchRequestData.WithTopHits = false;

            searchRequestData.filter.sources.AddRange(Filter.EnabledPlugins);
            searchRequestData.filter.text = Filter.FilterText;
            // Target is derived from AudioVideo and written into the snapshot filter itself, whose
            // setter also stores it in the config. ALL and AUDIO both give "audio". Any other
            // value that is not VIDEO leaves Target as it was.
            if (Filter.AudioVideo == EAudioVideo.ALL || Filter.AudioVideo == EAudioVideo.AUDIO)
                Filter.Target = "audio";
            else if (Filter.AudioVideo == EAudioVideo.VIDEO)
                Filter.Target = "video";

            // audiovideo is always sent as "all". The audio or video choice travels in target
            // instead.
            searchRequestData.filter.audiovideo = "all";
            searchRequestData.filter.flags.exact = Filter.ExactMatch;
            searchRequestData.filter.flags.localresults = Filter.ShowTracksFromMusicCollection;
            searchRequestData.filter.flags.onlyknowntracks = Filter.ShowOnlyTopHits;
            searchRequestData.filter.flags.onlythreeormore = Filter.HideRareMatches;
            searchRequestData.target = Filter.Target;

            return searchRequestData;
        }

        private bool ComputeResultByBEST(SearchMusicDataModelBase dataModel)
        {
            return dataModel.IsBest_or_All;
        }

        /// <summary>
        /// Chooses the ordering from the proposal type and the model's selections. Proposals of any
        /// other type, or null, fall through with IMPORTANCE.
        /// </summary>
        private EResultsOrder ComputeResultOrdering(SearchMusicDataModelBase dataModel)
        {
            var proposalItem = dataModel.CurrentSearchProposal;

            bool isFilter_ORACLE = dataModel.IsHit_or_AZ;

            var retVal = EResultsOrder.IMPORTANCE;

            if (proposalItem is ArtistProposal)
            {
                // An artist with no album or the all-albums entry is ordered by IMPORTANCE when
                // IsHit_or_AZ is true and ALPHABETICAL otherwise. A specific album is ordered by
                // TRACKNUMBER.
                if (dataModel.CurrentSelectedAlbum == null || dataModel.CurrentSelectedAlbum.IsAllAlbum)
                {
                    retVal = EResultsOrder.IMPORTANCE;
                    if (isFilter_ORACLE)
                    {
                        retVal = EResultsOrder.IMPORTANCE;
                    }
                    else
                    {
                        retVal = EResultsOrder.ALPHABETICAL;
                    }
                }
                else
                {
                    retVal = EResultsOrder.TRACKNUMBER;
                }
            }
            else if (proposalItem is ArtistTrackProposal)
            {
                retVal = EResultsOrder.IMPORTANCE;
            }
            else if (proposalItem is TrackProposal)
            {
                retVal = EResultsOrder.IMPORTANCE;
            }
            else if (proposalItem is CompilationProposal)
            {
                CompilationProposal special = proposalItem as CompilationProposal;
                // Similar-to and genre compilations are ordered by IMPORTANCE. Every other
                // compilation type is ordered by TRACKNUMBER.
                if (special.SpecialItemType == CompilationProposal.eSpecialItemType.special_similarTo ||
                    special.SpecialItemType == CompilationProposal.eSpecialItemType.special_genre)
                {
                    retVal = EResultsOrder.IMPORTANCE;
                }
                else
                {
                    retVal = EResultsOrder.TRACKNUMBER;
                }
            }

            return retVal;
        }
    }
}
