namespace AutoTagging
{
    /// <summary>
    /// The file and the tags it has already, shown while the user picks how the found tags are
    /// applied.
    /// </summary>
    public class AutoCompleteTags_SelectApplyTagsMethodDialog_DataModel
    {
        public string FileName { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
    }
}
