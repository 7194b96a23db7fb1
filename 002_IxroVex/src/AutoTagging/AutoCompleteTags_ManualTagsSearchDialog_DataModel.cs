namespace AutoTagging
{
    /// <summary>
    /// Artist and title to search the tags with; the dialog shows them and writes back what the
    /// user typed.
    /// </summary>
    public class AutoCompleteTags_ManualTagsSearchDialog_DataModel
    {
        public string FileName { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
    }
}
