namespace ManagedInterfaces
{
    /// <summary>
    /// An activity registered with the actions master; the main window lights its tab's indicator
    /// while the activity works.
    /// </summary>
    public interface ITormeraAction
    {
        void setActionStatus(bool active);

        void unregisterAction();
    }
}
