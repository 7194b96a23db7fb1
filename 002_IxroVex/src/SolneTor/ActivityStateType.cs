namespace SolneTor
{
    /// <summary>
    /// Where a recording or download job stands; TormeraFinishedOk means it reached the library.
    /// </summary>
    public enum ActivityStateType
    {
        Idle,
        Running,
        Hold,
        TormeraFinishedOk,
        Failed,
        Cancelled
    }
}
