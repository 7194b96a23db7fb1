namespace PostProcessing
{
    /// <summary>
    /// Filled by PPQJob.getJobProgress: the text shown in the queue and the percentage done.
    /// </summary>
    public class PPQJobProgressInfo
    {
        public string statusText = string.Empty;
        public int progress;
    }
}
