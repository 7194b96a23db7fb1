namespace AutoTagging
{
    /// <summary>
    /// The file whose tags are to be searched, shown while the user picks the search method.
    /// </summary>
    public class AutoCompleteTags_SelectTagSearchMethodDialog_DataModel
    {
        public string FileName { get; set; }
    }
}
