/*
 * Recording states; the only value defined here is noRecording.
 */
namespace AutoRip
{
    public enum RecordingStateType
    {
        noRecording
    }
}
