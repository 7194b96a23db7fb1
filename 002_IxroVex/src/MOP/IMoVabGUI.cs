/*
 * Callbacks the artist-browser logic uses on its GUI: send results, main-artist selection, artist
 * data changes and filter clearing.
 */
using System.Collections.Generic;

using NewArtistBrowser;

namespace MOP
{
    public interface IMoVabGUI
    {
        void onOwnCollectionSent(bool success, List<string> selectedArtists);
        void selectMainArtist(string artist);
        void artistDisplayDataChanged(ArtistData artistData);
        void clearMoFilter();
    }
}
