using SolneTor;

namespace GlobalPlayer
{
    /// <summary>
    /// Plays an item through the global player for a tab that keeps no play list of its own.
    /// </summary>
    public interface IGlobalPlayerCLIHelper
    {
        void playItem(ItemDisplayData item);
    }
}
