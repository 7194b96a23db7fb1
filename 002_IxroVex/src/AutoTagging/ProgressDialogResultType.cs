namespace AutoTagging
{
    /// <summary>
    /// How the autotagging progress dialog ended.
    /// </summary>
    public enum ProgressDialogResultType
    {
        Finished,
        Stopped
    }
}
