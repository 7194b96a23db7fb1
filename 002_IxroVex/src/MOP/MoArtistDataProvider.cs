/*
 * Extends the artist data provider with per-artist file counts for the own and the foreign
 * collection, used to decorate artist names and to choose a colour key. useOwnCollection fills the
 * count map on the calling thread. It then sends the artists to the server's artist browser API on
 * a BackgroundWorker and reports the outcome back through the UI dispatcher. The overridden base
 * hooks read the map when formatting server data, and artistCountChanged adjusts counts and
 * refreshes one artist's display data. The other lookups call the server API synchronously on the
 * caller's thread.
 */
using IxroVex;
using jData.media;
using NewArtistBrowser;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TormeraServerAPI = IxroVex.TormeraServerAPI;

namespace MOP
{
    public class ArtistDisplayData
    {
        public int countFilesInOwnColl;
        public int countFilesInForeignColl;
    }

    // --------------------------

    class OwnCollectionThreadData
    {
        /// <summary>
        /// Bundles the arguments for the background call, because RunWorkerAsync passes a single
        /// object to DoWork.
        /// </summary>
        public List<ArtistGenreCount> artistsGenreCount;
        public List<string> selectedArtists;
        public string resource;
        public IMoVabGUI moVabGUI;

        public OwnCollectionThreadData(List<ArtistGenreCount> artistsGenreCount, List<string> selectedArtists, string resource, IMoVabGUI moVabGUI)
        {
            this.artistsGenreCount = artistsGenreCount;
            this.selectedArtists   = selectedArtists;
            this.resource          = resource;
            this.moVabGUI          = moVabGUI;
        }
    }

    // --------------------------

    public class MoArtistDataProvider : ArtistsDataProvider
    {
        /// <summary>
        /// Keyed by artist name, and read and written only from the calling thread. The background
        /// worker never touches it.
        /// </summary>
        private Dictionary<string, ArtistDisplayData> artistCountMap = new Dictionary<string, ArtistDisplayData>();

        // -----------------------------------
        public MoArtistDataProvider(string resource)
            : base(resource)
        {
        }

        // -----------------------------------
        public void useOwnCollection(List<ArtistGenreCount> artists, List<string> selectedArtists, IMoVabGUI moVabGUI)
        {
            // Drops cached data and old counts first, so names formatted afterwards use only the
            // new list.
            clearCachedData();
            artistCountMap.Clear();
            foreach (ArtistGenreCount agc in artists)
            {
                ArtistDisplayData artistDisplayData = new ArtistDisplayData();
                artistDisplayData.countFilesInOwnColl     = agc.countFilesInOwnColl;
                artistDisplayData.countFilesInForeignColl = agc.countFilesInForeignColl;

                // Dictionary.Add throws ArgumentException if the same artist appears twice in the
                // list. The map is then left partly filled, and the background call never starts.
                artistCountMap.Add(agc.artist, artistDisplayData);
            }

            //From here, activities follow, which must be executed in the background:
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += DoWork_UseOwnCollection;
            
            // DoWork runs on a thread-pool thread and receives the same artists and selection list
            // objects, so these lists must not be changed while the call runs.
            worker.RunWorkerAsync(new OwnCollectionThreadData(artists, selectedArtists, resource, moVabGUI));
        }

        /// <summary>
        /// Runs off the UI thread so the server call does not block it. The GUI callback is posted
        /// with BeginInvoke so that it runs on the dispatcher thread, and the lambda captures
        /// success and the selected artists for that later call.
        /// </summary>
        private void DoWork_UseOwnCollection(object sender, DoWorkEventArgs e)
        { 
            // Pass arguments on to background thread.
            OwnCollectionThreadData data = e.Argument as OwnCollectionThreadData;

            // Call the server API.
            bool success = TormeraServerAPI.ArtistBrowserAPI.useOwnCollection(data.artistsGenreCount, data.resource);

            // Show the result in the UI.
            UIDispatcher.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    data.moVabGUI.onOwnCollectionSent(success, data.selectedArtists);
                }));

        }

        // -----------------------------------
        public List<ArtistData> getOwnTopArtists(List<string> selectedArtists, int maxCount)
        {
	        List<ArtistData> artistsDataList = new List<ArtistData>();

	        // Asks the server for start artists based on the selected ones, capped at maxCount.
	        // extractSimilarArtistsListFromParsedJSONObjects then fills the new list from the
	        // parsed reply, and the whole call is synchronous.
	        extractSimilarArtistsListFromParsedJSONObjects(TormeraServerAPI.ArtistBrowserAPI.ownCollectionStartArtists(selectedArtists, resource, maxCount), artistsDataList, null);
	        return artistsDataList;
        }

        // -----------------------------------
        public ArtistResultSet getArtistDataByFilterName(string name, int maxProposalCount, ArtistErrorState artistErrorState)
        {
            // A blank or whitespace-only name returns null with error None and makes no server
            // call. A null name throws at Trim. Callers can tell this null from a server failure
            // only by the error state.
            if (name.Trim().Length == 0)
            {
                artistErrorState.ArtistError = VisualArtistBrowserErrorType.None;
                return null;
            }

            ArtistResultSet artistSet = TormeraServerAPI.ArtistBrowserAPI.getArtistsByNameData(name, maxProposalCount, resource);

            // A null reply counts as ServerError. An empty reply is still returned, but with
            // SearchFilterUnknownArtist and the searched name as extra info.
            if (artistSet == null)
            {
                artistErrorState.ArtistError = VisualArtistBrowserErrorType.ServerError;
            }
            else
            {
                if (artistSet.data.Count > 0)
                {
                    artistErrorState.ArtistError = VisualArtistBrowserErrorType.None;
                }
                else
                {
                    artistErrorState.ArtistError               = VisualArtistBrowserErrorType.SearchFilterUnknownArtist;
                    artistErrorState.ArtistErrorAditionalInfo = name;
                }
            }
 
            return artistSet;
        }

        // ------------------------------
        public bool artistCountChanged(string artist, int countOwnColl, int countForeignColl, out ArtistData artistData)
        {
            artistData = null;
            ArtistDisplayData artistDisplayData;
            if (artistCountMap.TryGetValue(artist, out artistDisplayData))
            {
                // The arguments are signed deltas and the counts are clamped at zero. For example,
                // an own count of 3 with a delta of -5 gives -2, which is stored as 0.
                artistDisplayData.countFilesInOwnColl     += countOwnColl;
                artistDisplayData.countFilesInForeignColl += countForeignColl;
                if (artistDisplayData.countFilesInOwnColl < 0)
                    artistDisplayData.countFilesInOwnColl = 0;
                if (artistDisplayData.countFilesInForeignColl < 0)
                    artistDisplayData.countFilesInForeignColl = 0;
                    
                // Artists missing from the map are ignored and yield false. Otherwise the result
                // depends on whether updateArtistDisplayData returns non-null.
                artistData = updateArtistDisplayData(artist, formatArtistDisplayName(artist, artistDisplayData), getArtistDisplayNameColorKey(artistDisplayData));
            }
            return artistData != null;
        }

        // ------------------------------------
        protected override string formatArtistDisplayName(Artist serverData)
        {
            ArtistDisplayData artistDisplayData;
            if (artistCountMap.TryGetValue(serverData.artist, out artistDisplayData))
            {
                return formatArtistDisplayName(serverData.artist, artistDisplayData);
            }

            // Artists without counts keep their plain name.
            return serverData.artist;
        }

        // ------------------------------------
        private string formatArtistDisplayName(string artist, ArtistDisplayData artistDisplayData)
        {
            // Shows the sum of both counts, so own 2 and foreign 3 become "Name (5)".
            return string.Format("{0} ({1})", artist, artistDisplayData.countFilesInForeignColl + artistDisplayData.countFilesInOwnColl);
        }

        // ------------------------------------
        protected override string getArtistDisplayNameColorKey(Artist serverData)
        {
            ArtistDisplayData artistDisplayData;
            if (artistCountMap.TryGetValue(serverData.artist, out artistDisplayData))
            {
                return getArtistDisplayNameColorKey(artistDisplayData);
            }

            // Artists without counts get the first colour key.
            return "first";
        }

        // ------------------------------------
        private string getArtistDisplayNameColorKey(ArtistDisplayData artistDisplayData)
        {
            // Own and foreign both above zero give both, and only foreign above zero gives second.
            // Own only, or neither, gives first. For example, own 0 and foreign 4 yield second.
            if (artistDisplayData.countFilesInOwnColl > 0)
            {
                if (artistDisplayData.countFilesInForeignColl > 0)
                {
                    return "both";
                }

                return "first";
            }
            else
            {
                if (artistDisplayData.countFilesInForeignColl > 0)
                {
                    return "second";
                }
                return "first";
            }
        }
    }
}
