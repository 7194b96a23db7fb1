/*
 * Filters for the left view; Channels is 0 and so the default.
 */
namespace TVPrograms
{
    public enum LeftViewFilterType
    {
        Channels,
        Genres,
        Time
    }
}
