/*
 * Callback that receives the similar artists found for one artist.
 */
using System.Collections.Generic;

namespace NewArtistBrowser
{
    public interface ISimilarArtistsReceiver
    {
        void onSimilarArtistsReceived(ArtistData artistData, List<SimilarArtist> similarArtists);
    }
}
