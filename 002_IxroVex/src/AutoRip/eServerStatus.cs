namespace AutoRip
{
    /// <summary>
    /// Connection state of a recorded stream, as the recorder reports it (an int).
    /// </summary>
    public enum eServerStatus
    {
        neverStarted,
        streaming,
        failed
    }
}
