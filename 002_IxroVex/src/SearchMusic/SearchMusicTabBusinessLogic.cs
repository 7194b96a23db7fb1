using System.Collections.Generic;
using System.Linq;
using BelsaTra.Utils;
using GlobalPlayer;
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;
using SolneTor;

namespace SearchMusic
{
    /// <summary>
    /// The search tab's logic over the catalogue plugin stand-in. Results play through the global
    /// player, those of the music collection from their file, online results from the address their
    /// plugin found them at; recording and quality choice of online results need the plugin engine,
    /// which the stand-in has not: such a recording fails at once.
    /// </summary>
    public class SearchMusicTabBusinessLogic : SearchMusicBusinessLogic
    {
        public SearchMusicTabBusinessLogic(ITormeraInterfaces tormeraInterfaces, SearchPluginsStore pluginsStore, SearchResultsDataModel dm)
            : base(tormeraInterfaces, pluginsStore, dm)
        {
        }

        protected override void StartRecord(IList<SearchResultData> searchResults, bool forceEncodeAsAudio, int formatNumber)
        {
            foreach (SearchResultData result in searchResults.Where(r => !r.IsMusicCollectionSearchResult))
            {
                Logger.Instance().WriteLog(LogLevels.warning, "no download engine for " + result + " (plugin " + result.Plugin + ")");
                result.TormeraItem.ActivityState = SolneTor.ActivityStateType.Failed;
            }
        }

        /// <summary>
        /// Plays the first playable result.
        /// </summary>
        protected override void LinkSearchResultsToPlayer(IList<SearchResultData> searchResults)
        {
            SearchResultData first = searchResults.FirstOrDefault(r => r.IsPlayable);
            if (first != null)
            {
                playSearchResult(first);
            }
        }

        /// <summary>
        /// Album, year and cover come from the server's catalogue entry of the track.
        /// </summary>
        protected override void DoLoadExtraInfoAndPreview(ExtraInfoBuilder extraInfoBuilder)
        {
            SearchResultData result = extraInfoBuilder.SearchResult;
            jData.media.Album album = ArtistBrowserAPI.getAlbumOfArtistTrack(result.Artist, result.Title, null);
            if (album != null)
            {
                int year;
                extraInfoBuilder.Album = album.name;
                extraInfoBuilder.Year = int.TryParse(album.year, out year) ? year : 0;
                extraInfoBuilder.SetPictureFromURL(album.coverUrl);
                extraInfoBuilder.Success = true;
            }
        }

        protected override IBackgroundSearcher BuildBackgroundSearcher()
        {
            return new CatalogueBackgroundSearcher();
        }

        /// <summary>
        /// Plays the result through the global player, as the organizer's Play does (an
        /// ItemsPlayList): a result of the music collection from its file, an online result from
        /// the address its plugin found it at (the row's navigationURL). True when it plays.
        /// </summary>
        public override bool playSearchResult(SearchResultData searchResult)
        {
            searchResult.SourceURL = searchResult.IsMusicCollectionSearchResult ? searchResult.Path : searchResult.ListItemData.navigationURL;
            ItemsPlayList playList = new ItemsPlayList(new List<ItemDisplayData> { searchResult }, null) { SelectedItem = searchResult };
            playList.playObject(searchResult, false);
            return searchResult.IsPlaying;
        }

        /// <summary>
        /// The catalogue plugin offers no choice of quality.
        /// </summary>
        public override List<string> retrieveQualityChoosingDataFromPlugin(SearchResultData resultData)
        {
            return new List<string>();
        }
    }
}
