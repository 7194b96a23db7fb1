/*
 * A list entry that expands a group to show all its results. It cannot be played and acts only
 * once.
 */
using jData;

namespace SearchMusic
{
    public class ShowAllResultsOfGroupItem : SearchMusicItemBase
    {
        public ShowAllResultsOfGroupItem(ListItem groupItem, ShowAllHandler showAllHandler)
            : base(groupItem)
        {
            this.showAllHandler = showAllHandler;
            this.IsPlayable = false;
        }

        public override void ShowAll(int groupID)
        {
            // Disabling before the base call makes later calls do nothing, and nothing here
            // enables it again. Without list data the call is ignored.
            if (this.IsEnabled && (this.ListItemData != null))
            {
                this.IsEnabled = false;
                base.ShowAll(groupID);
            }
        }

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                // Notifies only when the value actually changes.
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    this.Notify("IsEnabled");
                }
            }
        }

        public override string ToString()
        {
            return "ShowAll[i=" + this.ListItemData.itemID + "]." + this.ListItemData;
        }

    }
}
