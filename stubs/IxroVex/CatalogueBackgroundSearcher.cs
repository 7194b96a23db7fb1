// Stands in for the plugin search engine behind IBackgroundSearcher (an outside engine no package
// registry serves): each plugin asked for looks the text up in the server's music catalogue.
using System.Collections.Generic;
using System.Linq;
using IxroVex.TormeraServerAPI;
using jData.media;

namespace SearchMusic
{
    /// <summary>
    /// Stand-in for the plugin search engine (outside): each plugin asked for looks the search text
    /// up in the server's catalogue (tracks whose title or artist match), 10 results per page; a
    /// result is found at the server's audio of its track.
    /// </summary>
    public class CatalogueBackgroundSearcher : IBackgroundSearcher
    {
        private const int ResultsPerPage = 10;
        private readonly List<SearchResultToSend> found = new List<SearchResultToSend>();
        private readonly Dictionary<string, EPluginStatus> pluginStates = new Dictionary<string, EPluginStatus>();

        public void StartSearch(string searchString, IEnumerable<string> pluginsToSearch, int maxSearchDuration, int maxResultPages)
        {
            foreach (string plugin in pluginsToSearch)
            {
                lock (this)
                {
                    if (pluginStates.ContainsKey(plugin)) continue;
                    pluginStates[plugin] = EPluginStatus.RUNNING;
                }
                SearchProposalResults proposals = ArtistBrowserAPI.getProposalsByName(searchString, ResultsPerPage * maxResultPages, Proposals.TRACK_ANYARTIST);
                lock (this)
                {
                    if (pluginStates[plugin] == EPluginStatus.CANCELED) continue;
                    pluginStates[plugin] = proposals == null ? EPluginStatus.FAILED : EPluginStatus.COMPLETED;
                    if (proposals == null || proposals.tracks == null) continue;
                    found.AddRange(proposals.tracks.Select((track, i) => new SearchResultToSend
                    {
                        plugin = plugin,
                        artistName = track.artist,
                        titleName = track.title,
                        fullName = track.artist + " - " + track.title,
                        duration = track.duration.ToString(),
                        position = i,
                        hasSeparateArtistsAndTitles = true,
                        resolvingInformation = { url = TormeraServerBaseAPI.CreateHttpBuilder().Uri.AbsoluteUri + "media/" + track.trackUID + ".mp3" }
                    }));
                }
            }
        }

        public void FetchResults(List<SearchResultToSend> searchResults)
        {
            lock (this)
            {
                searchResults.AddRange(found);
                found.Clear();
            }
        }

        /// <summary>
        /// A plugin this search did not start counts as failed.
        /// </summary>
        public EPluginStatus GetPluginStatus(string pluginNameVersion)
        {
            lock (this)
            {
                EPluginStatus status;
                return pluginStates.TryGetValue(pluginNameVersion, out status) ? status : EPluginStatus.FAILED;
            }
        }

        public void CancelSearchAsync()
        {
            lock (this)
            {
                foreach (string plugin in pluginStates.Keys.Where(p => pluginStates[p] == EPluginStatus.RUNNING).ToList())
                {
                    pluginStates[plugin] = EPluginStatus.CANCELED;
                }
            }
        }

        public void CleanUpSearch()
        {
            lock (this)
            {
                found.Clear();
                pluginStates.Clear();
            }
        }
    }
}
