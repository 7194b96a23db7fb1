namespace SearchMusic
{
    /// <summary>
    /// Toggles the wish of the items selected in a list.
    /// </summary>
    public interface IWishTriggerHelper
    {
        void triggerWishesInCurrentSelection();
    }
}
