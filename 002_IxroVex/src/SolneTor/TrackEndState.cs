/*
 * Three ways a track can end; an unset value reads as Stopped, which is 0.
 */
namespace SolneTor
{
    public enum TrackEndState
    {
        Stopped,
        Error,
        FinishedOk
    }
}
