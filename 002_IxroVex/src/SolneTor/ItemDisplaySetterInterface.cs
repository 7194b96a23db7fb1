namespace SolneTor
{
    /// <summary>
    /// A tab that marks its list rows as shown in the item display or playing.
    /// </summary>
    public interface ItemDisplaySetterInterface
    {
        void setItemDisplay(object itemDisplay);
        void setItemPlay(object itemPlay);
    }
}
