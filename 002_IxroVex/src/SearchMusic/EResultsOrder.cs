/*
 * Explicit codes 0 to 2 choosing how search results are ordered.
 */
namespace SearchMusic
{
    public enum EResultsOrder{ ALPHABETICAL = 0, IMPORTANCE = 1, TRACKNUMBER = 2 };
}
