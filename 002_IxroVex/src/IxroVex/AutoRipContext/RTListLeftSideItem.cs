/*
 * Left-side list items built from a Label. The base RTListLabelItem constructor already copies the
 * label's fields, and the three subclasses add nothing but their own distinct runtime type.
 */
using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    public class RTListLeftSideItem : RTListLabelItem
    {
        public RTListLeftSideItem(Label lbl)
            : base(lbl)
        {
            Count = lbl.count;
        }
    }

    public class RTListLeftSideLabelItem : RTListLeftSideItem
    {
        public RTListLeftSideLabelItem(Label lbl)
            : base(lbl)
        {
        }
    }

    public class RTListLeftSideOwnItem : RTListLeftSideItem
    {
        public RTListLeftSideOwnItem(Label lbl)
            : base(lbl)
        {
        }
    }

    public class RTListLeftSideSubGenre : RTListLeftSideItem
    {
        public RTListLeftSideSubGenre(Label lbl)
            : base(lbl)
        {
        }
    }
}
