/*
 * Int-backed result kinds, one bit each from 0x1 to 0x40, so several can be OR-ed into one mask.
 */
namespace SearchMusic
{
    public enum eResultType : int
    {
        artist = 0x1,
        track_of_one_artist = 0x2,
        track_of_many_artists = 0x4,
        compilation = 0x8,
        charts = 0x10,
        best_matching_tracks = 0x20,
        radio_history = 0x40
    }
}
