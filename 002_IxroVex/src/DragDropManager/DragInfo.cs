namespace DragDropManager
{
    /// <summary>
    /// The row a drag started on.
    /// </summary>
    public class DragInfo
    {
        /// <summary>
        /// Where a dragged row may land: nowhere, between the rows of the list (source), on the row
        /// under the insert point (target), or both.
        /// </summary>
        public enum eDropTarget
        {
            prohibited,
            source,
            target,
            sourceAndTarget
        }

        public DragInfo(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }
}
