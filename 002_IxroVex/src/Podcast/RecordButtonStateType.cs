/*
 * Record button states; Start is 0 and so the default.
 */
namespace Podcast
{
    public enum RecordButtonStateType
    {
        Start,
        Stop
    }
}
