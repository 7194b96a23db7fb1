namespace SolneTor
{
    /// <summary>
    /// Where a job stands in post-processing, after recording.
    /// </summary>
    public enum ProcessingStateType
    {
        Idle,
        WaitingForSave,
        Processing,
        Finished
    }
}
