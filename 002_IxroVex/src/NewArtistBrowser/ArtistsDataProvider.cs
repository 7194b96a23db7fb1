using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using jData.media;
using IxroVex.TormeraServerAPI;

namespace NewArtistBrowser
{
    /// <summary>
    /// Looks artists up on the server under its own resource and caches them by name.
    /// </summary>
    public class ArtistsDataProvider
    {
        private static ArtistsDataProvider instanceUsedByAllOthersExceptMO;

        /// <summary>
        /// The shared provider; the music organizer keeps its own.
        /// </summary>
        public static ArtistsDataProvider InstanceUsedByAllOthersExceptMO
        {
            get
            {
                if (instanceUsedByAllOthersExceptMO == null)
                    instanceUsedByAllOthersExceptMO = new ArtistsDataProvider("artistsdataprovider");
                return instanceUsedByAllOthersExceptMO;
            }
        }

        protected readonly string resource;
        private readonly Dictionary<string, ArtistData> artistsByName = new Dictionary<string, ArtistData>(StringComparer.OrdinalIgnoreCase);

        public ArtistsDataProvider(string resource)
        {
            this.resource = resource;
        }

        /// <summary>
        /// Blocks on the server when the artist is not cached. Never null: an artist the server
        /// does not know comes back with an empty ArtistUID (and is not cached, so it is asked
        /// again later).
        /// </summary>
        public ArtistData getArtistDataByName_Synch(string artistName, ArtistErrorState artistErrorState)
        {
            ArtistData artistData;
            lock (artistsByName)
            {
                if (artistsByName.TryGetValue(artistName, out artistData)) return artistData;
            }
            ArtistResultSet artists = ArtistBrowserAPI.getArtistsByNameData(artistName, 1, resource);
            Artist artist = artists == null || artists.data == null ? null : artists.data.FirstOrDefault(a => string.Equals(a.artist, artistName, StringComparison.OrdinalIgnoreCase));
            if (artistErrorState != null)
            {
                artistErrorState.ArtistError = artists == null ? VisualArtistBrowserErrorType.ServerError : artist == null ? VisualArtistBrowserErrorType.UnknownArtist : VisualArtistBrowserErrorType.None;
                artistErrorState.ArtistErrorAditionalInfo = artist == null ? artistName : string.Empty;
            }
            return artist == null ? new ArtistData(artistName, string.Empty, null, null, 0) : toArtistData(artist, 0);
        }

        /// <summary>
        /// Looks up on a pool thread; the callback runs there.
        /// </summary>
        public void getArtistDataByName_Asynchronously(string artistName, Action<ArtistData> onReceived)
        {
            ThreadPool.QueueUserWorkItem(_ => onReceived(getArtistDataByName_Synch(artistName, null)));
        }

        public string getArtistUIDbyName(string artistName)
        {
            return getArtistDataByName_Synch(artistName, null).ArtistUID;
        }

        /// <summary>
        /// The most important artists of a genre (every genre for an empty uid); empty when the
        /// server fails.
        /// </summary>
        public List<ArtistData> getArtistsForGenreUID(string genreUID, int maxCount)
        {
            List<ArtistData> artistsData = new List<ArtistData>();
            extractSimilarArtistsListFromParsedJSONObjects(ArtistBrowserAPI.getArtistsForGenreUID(genreUID, resource, maxCount), artistsData, null);
            return artistsData;
        }

        /// <summary>
        /// Adds the artists of a server answer (none when it failed) to the list, in the server's
        /// order, leaving out the artist the list is similar to when one is given.
        /// </summary>
        protected void extractSimilarArtistsListFromParsedJSONObjects(ArtistResultSet artists, List<ArtistData> artistsData, ArtistData similarTo)
        {
            if (artists == null || artists.data == null) return;
            foreach (Artist artist in artists.data)
            {
                if (similarTo == null || artist.artistUID != similarTo.ArtistUID)
                    artistsData.Add(toArtistData(artist, artistsData.Count));
            }
        }

        /// <summary>
        /// Forgets every cached artist, so the next look-ups ask the server again.
        /// </summary>
        protected void clearCachedData()
        {
            lock (artistsByName)
            {
                artistsByName.Clear();
            }
        }

        /// <summary>
        /// Sets how a cached artist is shown; null when the artist is not cached.
        /// </summary>
        protected ArtistData updateArtistDisplayData(string artistName, string displayName, string colorKey)
        {
            ArtistData artistData;
            lock (artistsByName)
            {
                if (!artistsByName.TryGetValue(artistName, out artistData)) return null;
            }
            artistData.DisplayName = displayName;
            artistData.DisplayNameColorKey = colorKey;
            return artistData;
        }

        protected virtual string formatArtistDisplayName(Artist serverData)
        {
            return serverData.artist;
        }

        /// <summary>
        /// "first" is the colour of an artist of the user's own collection, the plain one.
        /// </summary>
        protected virtual string getArtistDisplayNameColorKey(Artist serverData)
        {
            return "first";
        }

        /// <summary>
        /// Builds and caches an artist; the first artist of a list weighs 1 and the others less by
        /// their place, so the list order is the importance.
        /// </summary>
        private ArtistData toArtistData(Artist artist, int index)
        {
            ArtistData artistData = new ArtistData(artist.artist, artist.artistUID, artist.coverUrl, artist.tracksNavigationUrl, 1.0 / (index + 1));
            artistData.DisplayName = formatArtistDisplayName(artist);
            artistData.DisplayNameColorKey = getArtistDisplayNameColorKey(artist);
            lock (artistsByName)
            {
                artistsByName[artist.artist] = artistData;
            }
            return artistData;
        }
    }
}
