namespace AutoTagging
{
    /// <summary>
    /// What the user does with the tags found online for one file.
    /// </summary>
    public enum UseSingleFileResultType
    {
        Use,
        SearchManually,
        Skip
    }
}
