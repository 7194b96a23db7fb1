namespace BelsaTra.RSControls.ListBoxBehaviors
{
    /// <summary>
    /// How a list box scrolls when items are added: to the end, or not at all.
    /// </summary>
    public enum Autoscroll
    {
        None,
        ToEnd,
        Never,
    }
}
