/*
 * Lets logic select an item, passed as object, in a playlists list.
 */
namespace MOP
{
    public interface IPlaylistsGUIList
    {
        void SelectItem(object item);
    }
}
