/*
 * A non-navigable entry built from a Label that keeps its own text as Name and a Count that
 * notifies Name along with itself.
 */
using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    public class RTListStaticItem : RTListItem
    {
        private string name;
        /// <summary>
        /// int.MinValue marks a count that was never assigned, so the first real value, even 0,
        /// differs from it and raises both notifications.
        /// </summary>
        private int count = int.MinValue;

        public RTListStaticItem(Label lbl):base(lbl)
        {
            name = lbl.text;
        }

        public override string Name
        {
            get { return name; }
            set { if (name != value) { name = value; Notify("Name"); } }
        }

        public override bool IsNavigable 
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get { return count; }
            set
            {
                if (count != value)
                {
                    count = value; Notify("Count");
                    // notify also name, as name decides if some labels are visible, e.g. tags found
                    Notify("Name");
                }
            }
        }

    }
}
