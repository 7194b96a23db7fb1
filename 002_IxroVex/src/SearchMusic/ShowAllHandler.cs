/*
 * Handler called with the id of a result group.
 */
namespace SearchMusic
{
    public delegate void ShowAllHandler(int groupID);
}
