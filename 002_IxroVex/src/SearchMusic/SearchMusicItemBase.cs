/*
 * Base for items in music search lists, each wrapping one ListItem. Two items are equal only when
 * their runtime types match and their ListItems are equal, so a group and a result over the same
 * ListItem differ. ShowAll forwards to the optional handler and does nothing without one.
 */
using System;
using jData;
using IxroVex;

namespace SearchMusic
{
    public delegate void ShowAllHandler(int groupID);

    public abstract class SearchMusicItemBase : SearchItemBase, IEquatable<SearchMusicItemBase>
    {
        public ListItem ListItemData { get; private set; }
        public ShowAllHandler showAllHandler = null;
        
        public SearchMusicItemBase(ListItem listItem)
        {
            ListItemData = listItem;
            HasMoreAvailable = false;
        }

        public bool HasMoreAvailable { get; set; }
        
        public bool Equals(SearchMusicItemBase other)
        {
            if (null == other)
            {
                return false;
            }
            return object.Equals(this.GetType(), other.GetType()) && object.Equals(this.ListItemData, other.ListItemData);
     
        }

        public override bool Equals(object obj)
        {
            // A null argument, or one that is not a SearchMusicItemBase, gives false.
            return obj is SearchMusicItemBase && this.Equals(obj as SearchMusicItemBase);
        }

        public virtual void ShowAll(int groupID)
        {
            if (showAllHandler != null)
            {
                showAllHandler(groupID);
            }
        }
    }
}
