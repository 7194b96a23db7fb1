namespace CaptureCore
{
    /// <summary>
    /// Health of a recording, from best to worst: OK, HEALED (had problems, recovered), WARNING, ERROR.
    /// </summary>
    public enum VideoRecordingFeedbackState
    {
        OK,
        WARNING,
        HEALED,
        ERROR
    }
}
