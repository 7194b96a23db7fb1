namespace AutoTagging
{
    /// <summary>
    /// The tags found online for one file.
    /// </summary>
    public class AutoCompleteTags_NewTagsDialog_DataModel
    {
        public string FileName { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
    }
}
