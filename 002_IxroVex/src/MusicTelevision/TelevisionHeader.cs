/*
 * A placeholder entry in the favorites list that holds a child count. ChildrenCount raises a
 * notification only when the value changes. getDisplayItem returns null, so the header supplies no
 * display item of its own.
 */
namespace MusicTelevision
{
    using SolneTor;

    /// <summary>
    /// used as a place holder in the My Stations tile
    /// </summary>
    public class TelevisionHeader : TelevisionGenericItem
    {
        #region properties

        private int childrenCount;
        public int ChildrenCount
        {
            get
            {
                return this.childrenCount;
            }
            set
            {
                if (value != this.childrenCount)
                {
                    this.childrenCount = value;
                    this.Notify("ChildrenCount");
                }
            }
        }
        #endregion

        public override ItemDisplayData getDisplayItem()
        {
            return null;
        }
    }
}
