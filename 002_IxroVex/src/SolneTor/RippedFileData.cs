namespace SolneTor
{
    /// <summary>
    /// A radio track the post-processing queue has finished.
    /// </summary>
    public class RippedFileData
    {
        public string songId;
        public string streamUId;
        public string filePath;
    }
}
