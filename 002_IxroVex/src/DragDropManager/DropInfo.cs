namespace DragDropManager
{
    /// <summary>
    /// A drag over or onto the list: the dragged row and the insert point, a gap index from 0
    /// (before the first row) to the row count (after the last one).
    /// </summary>
    public class DropInfo
    {
        public DropInfo(DragInfo dragInfo, int insertIndex)
        {
            DragInfo = dragInfo;
            InsertIndex = insertIndex;
        }

        public DragInfo DragInfo { get; private set; }
        public int InsertIndex { get; private set; }

        /// <summary>
        /// Turns the insert point into the row the dragged row ends up next to. Moving down, the
        /// gap index counts the dragged row itself, so the row is one less: moving row 2 into gap 6
        /// lands after row 5; moving row 5 into gap 2 lands before row 2.
        /// </summary>
        public static void defaultTranslateDragAndDropItems(DropInfo dropInfo, out int sourceIndex, out int targetIndex)
        {
            sourceIndex = dropInfo.DragInfo.Index;
            targetIndex = dropInfo.InsertIndex > sourceIndex ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;
        }
    }
}
