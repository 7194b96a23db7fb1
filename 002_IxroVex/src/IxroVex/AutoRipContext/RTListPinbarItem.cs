/*
 * A pinned entry built through the Label constructor, which is always reported as navigable and
 * visible.
 */
using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    public class RTListPinbarItem : RTListLabelItem
    {
        public RTListPinbarItem(PinnedItem itm)
            : base(itm)
        {
        }
        //issue SQ-10224
        //hide/show pinbar items
        public override bool IsNavigable
        {
            get
            {
                return true;
            }
        }

        //issue SQ-10224
        //hide/show pinbar items
        public override bool IsVisible
        {
            // Only the getter is overridden. Setting IsVisible still runs the inherited setter and
            // notification, but this getter keeps returning true.
            get { 
               return true;
            }
        }
    }
}
