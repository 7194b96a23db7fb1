using System.Collections.Generic;
using System.Linq;
using BelsaTra.Utils;
using IxroVex.TormeraServerAPI;
using jData.media;
using ManagedInterfaces;
using MediaEngine;

namespace SearchMusic
{
    /// <summary>
    /// The search tab's logic over the catalogue plugin stand-in. Results of the music collection
    /// play from their file, online results from the server's audio of the catalogue track they were
    /// found for; recording and quality choice of online results need the plugin engine, which the
    /// stand-in has not: such a recording fails at once.
    /// </summary>
    public class SearchMusicTabBusinessLogic : SearchMusicBusinessLogic
    {
        private MediaDecoder decoder;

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
        /// Plays a result of the music collection from its file, or an online result from the
        /// server's audio of its group's track, stopping what played before.
        /// </summary>
        public override bool playSearchResult(SearchResultData searchResult)
        {
            if (decoder != null)
            {
                decoder.Stop();
                decoder = null;
            }
            Track track = searchResult.ParentGroup == null ? null : searchResult.ParentGroup.ListItemData as Track;
            string source = searchResult.IsMusicCollectionSearchResult ? searchResult.Path
                : track == null ? null : TormeraServerBaseAPI.CreateHttpBuilder().Uri.AbsoluteUri + "media/" + track.trackUID + ".mp3";
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }
            decoder = new MediaDecoder(source);
            decoder.Start();
            return true;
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
