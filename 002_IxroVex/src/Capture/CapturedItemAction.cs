namespace Capture
{
    /// <summary>
    /// The user's choice for a running item: keep recording, cancel (drop the file) or finalize (stop and keep).
    /// </summary>
    public enum CapturedItemAction
    {
        None,
        Cancel,
        Finalize
    }
}
