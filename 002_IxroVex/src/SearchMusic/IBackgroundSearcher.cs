/*
 * Background search contract: StartSearch runs a search string over named plugins within a
 * duration and page limit, FetchResults fills the caller's list, and further calls give per-plugin
 * status, cancel and clean up.
 */
using System.Collections.Generic;
using IxroVex.TormeraServerAPI;

namespace SearchMusic
{
    public interface IBackgroundSearcher
    {
        void StartSearch(string searchString, IEnumerable<string> pluginsToSearch, int maxSearchDuration, int maxResultPages);
        void FetchResults(List<SearchResultToSend> searchResults);
        EPluginStatus GetPluginStatus(string pluginNameVersion);
        void CancelSearchAsync();
        void CleanUpSearch();
    }
}
