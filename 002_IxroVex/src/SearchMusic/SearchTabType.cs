/*
 * Explicit codes 0 to 3 for the search tabs.
 */
namespace SearchMusic
{
    public enum SearchTabType
    {
        Search = 0,
        TopArtists = 1,
        OwnArtists = 2,
        Charts = 3,
    }
}
