namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A social radio offered in the radio tab.
    /// </summary>
    public interface ISocialRadioLink
    {
        string Name { get; }
        string Url { get; }
    }
}
