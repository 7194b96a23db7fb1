using SolneTor;

namespace GlobalPlayer
{
    /// <summary>
    /// Plays single items (a music television channel) from a play list of their own, so the player
    /// controls show and stop them like any other item.
    /// </summary>
    public class GlobalPlayerCLIHelper : IGlobalPlayerCLIHelper
    {
        private readonly PlayList playList = new PlayList();

        public void playItem(ItemDisplayData item)
        {
            playList.playObject(item, true);
        }
    }
}
