using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.RSControls
{
    /// <summary>
    /// The items panel of the broadcast lists: tiles wrapped into lines. Tiles can be made extra wide
    /// (detail view), and the measuring of items can be held while the list is being refilled.
    /// </summary>
    public class VirtualWrapPanelWithTilesAndLines : WrapPanel
    {
        double normalTileWidth = double.NaN;
        bool doNotComputeSizeOfItems;
        Size lastSize;

        /// <summary> Extra-large tiles are twice the normal tile width (ItemWidth). </summary>
        public bool UseExtraLargeTileWidth
        {
            set
            {
                if (double.IsNaN(normalTileWidth))
                    normalTileWidth = ItemWidth;
                ItemWidth = value ? normalTileWidth * 2 : normalTileWidth;
            }
        }

        /// <summary>
        /// While set, the panel keeps its last size instead of measuring its items again; clearing it
        /// measures again. The reason only tells who asked.
        /// </summary>
        public void setDoNOTcomputeSizeOfItems(bool doNotCompute, string reason)
        {
            doNotComputeSizeOfItems = doNotCompute;
            if (!doNotCompute)
                InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (!doNotComputeSizeOfItems)
                lastSize = base.MeasureOverride(constraint);
            return lastSize;
        }
    }
}
