namespace PostProcessing
{
    /// <summary>
    /// Outcome of a join: the joined file and whether it worked.
    /// </summary>
    public class JoinResult
    {
        public string FilePath { get; set; }
        public bool IsSuccessful { get; set; }
    }
}
