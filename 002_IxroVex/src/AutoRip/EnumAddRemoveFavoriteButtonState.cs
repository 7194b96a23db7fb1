/*
 * The two states of the favourite button: add or delete.
 */
namespace AutoRip
{
    public enum EnumAddRemoveFavoriteButtonState
    {
        STATE_ADD_FAV,
        STATE_DEL_FAV
    }
}
