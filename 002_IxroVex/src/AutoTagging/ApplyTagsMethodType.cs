namespace AutoTagging
{
    /// <summary>
    /// How found tags are applied to a file that has tags already; Skip keeps the file's tags.
    /// </summary>
    public enum ApplyTagsMethodType
    {
        FillEmpty,
        Overwrite,
        Skip
    }
}
