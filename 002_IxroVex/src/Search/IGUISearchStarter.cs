/*
 * Entry points that start a search for an artist and track, or for a station passed as object.
 */
namespace Search
{
    public interface IGUISearchStarter
    {
        void startSearchForArtistOrTrack(string artist, string track);

        void startSearchForStation(object o);
    };
}
