/*
 * Pairs a search item with the ID of the item before it and gives the ID the item is keyed by: a
 * mixed SearchResultData uses its group ID, and any other item uses its own item ID.
 */
namespace SearchMusic
{
    class CacheGroupItem
    {
        public int? predecessorID;
        public SearchMusicItemBase musicItem;

        public CacheGroupItem(SearchMusicItemBase itm, int? predID)
        {
            musicItem = itm;
            predecessorID = predID;
        }

        public int GetItemId()
        {
            if (musicItem is SearchResultData && (musicItem as SearchResultData).IsMixedItem)
            {
                return musicItem.ListItemData.groupID;
            }
            return musicItem.ListItemData.itemID;
        }

        public SearchMusicGroupBase GetGroup()
        {
            return musicItem as SearchMusicGroupBase;
        }

        public SearchResultData GetSearchResult()
        {
            return musicItem as SearchResultData;
        }
    }
}
