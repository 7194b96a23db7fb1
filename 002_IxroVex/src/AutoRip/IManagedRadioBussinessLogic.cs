namespace AutoRip
{
    /// <summary>
    /// What the recording side of the radio asks of the rest of the program.
    /// </summary>
    public interface IManagedRadioBussinessLogic
    {
        /// <summary>
        /// Radio recordings waiting in the post-processing queue.
        /// </summary>
        int GetNumberOfActiveAutoRipsFromPPQ();

        /// <summary>
        /// A size in bytes as short text, e.g. "12 MB".
        /// </summary>
        string FormatFileSizeLowPrecision(long bytes);
    }
}
