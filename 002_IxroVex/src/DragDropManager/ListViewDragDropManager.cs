using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DragDropManager
{
    /// <summary>
    /// Reorders the rows of a ListBox by drag and drop. Only rows holding a T can be dragged; the
    /// drag carries its DragInfo under the given data format, so drags from elsewhere are refused.
    /// The owner decides through the callbacks which rows may move, where they may land and what a
    /// drop does.
    /// </summary>
    public class ListViewDragDropManager<T> where T : class
    {
        private readonly ListBox listBox;
        private readonly string dataFormat;
        private Point dragStartPoint;
        private int dragStartIndex = -1;

        public event Action<DropInfo> OnDrop;
        public event Func<DragInfo, bool> IsSelectedItemDraggable;
        public event Func<DropInfo, DragInfo.eDropTarget> GetDragTarget;

        public ListViewDragDropManager(ListBox listBox, string dataFormat)
        {
            this.listBox = listBox;
            this.dataFormat = dataFormat;
            listBox.AllowDrop = true;
            listBox.PreviewMouseLeftButtonDown += onMouseDown;
            listBox.PreviewMouseMove += onMouseMove;
            listBox.DragOver += onDragOver;
            listBox.Drop += onDropped;
        }

        private void onMouseDown(object sender, MouseButtonEventArgs e)
        {
            dragStartPoint = e.GetPosition(listBox);
            ListBoxItem row = rowAt(dragStartPoint);
            dragStartIndex = row == null ? -1 : listBox.ItemContainerGenerator.IndexFromContainer(row);
        }

        /// <summary>
        /// A drag starts once the mouse moved the system drag distance with the button held down.
        /// </summary>
        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || dragStartIndex < 0 || !(listBox.Items[dragStartIndex] is T))
            {
                return;
            }
            Vector moved = e.GetPosition(listBox) - dragStartPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            DragInfo dragInfo = new DragInfo(dragStartIndex);
            dragStartIndex = -1;
            if (IsSelectedItemDraggable == null || IsSelectedItemDraggable(dragInfo))
            {
                DragDrop.DoDragDrop(listBox, new DataObject(dataFormat, dragInfo), DragDropEffects.Move);
            }
        }

        private void onDragOver(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = dropInfoOf(e);
            e.Effects = dropInfo != null && dropTarget(dropInfo) != DragInfo.eDropTarget.prohibited ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void onDropped(object sender, DragEventArgs e)
        {
            DropInfo dropInfo = dropInfoOf(e);
            if (dropInfo != null && dropTarget(dropInfo) != DragInfo.eDropTarget.prohibited && OnDrop != null)
            {
                OnDrop(dropInfo);
            }
            e.Handled = true;
        }

        private DragInfo.eDropTarget dropTarget(DropInfo dropInfo)
        {
            return GetDragTarget == null ? DragInfo.eDropTarget.source : GetDragTarget(dropInfo);
        }

        /// <summary>
        /// The insert point is the gap before the row under the mouse, or after it when the mouse is
        /// on its lower half; below the last row it is the row count.
        /// </summary>
        private DropInfo dropInfoOf(DragEventArgs e)
        {
            DragInfo dragInfo = e.Data.GetDataPresent(dataFormat) ? e.Data.GetData(dataFormat) as DragInfo : null;
            if (dragInfo == null)
            {
                return null;
            }
            ListBoxItem row = rowAt(e.GetPosition(listBox));
            int insertIndex = listBox.Items.Count;
            if (row != null)
            {
                insertIndex = listBox.ItemContainerGenerator.IndexFromContainer(row);
                if (e.GetPosition(row).Y > row.ActualHeight / 2)
                {
                    insertIndex++;
                }
            }
            return new DropInfo(dragInfo, insertIndex);
        }

        private ListBoxItem rowAt(Point point)
        {
            DependencyObject hit = listBox.InputHitTest(point) as DependencyObject;
            return hit == null ? null : ItemsControl.ContainerFromElement(listBox, hit) as ListBoxItem;
        }
    }
}
