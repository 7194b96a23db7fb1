namespace AutoTagging
{
    /// <summary>
    /// How the tags of a file are searched; Skip leaves the file as it is.
    /// </summary>
    public enum TagsSearchMethodType
    {
        ByTags,
        ByFileName,
        Manually,
        Skip
    }
}
