// Stands in for TaskDialogInterop.TaskDialog (a task-dialog library no package registry serves):
// only the members the program calls; the message is shown with WPF's MessageBox.
using System.Windows;

namespace TaskDialogInterop
{
    /// <summary>
    /// Shows a message to the user.
    /// </summary>
    public static class TaskDialog
    {
        /// <summary> The text of a dialog whose main instruction and content are given as one. </summary>
        public class CombinedMainInstructionAndContent
        {
            public string Text { get; private set; }

            public CombinedMainInstructionAndContent(string text)
            {
                Text = text;
            }
        }

        public static void Show(CombinedMainInstructionAndContent content,
            TaskDialogCommonButtons buttons = TaskDialogCommonButtons.Ok,
            VistaTaskDialogIcon icon = VistaTaskDialogIcon.None)
        {
            MessageBox.Show(content.Text ?? "", "", MessageBoxButton.OK,
                icon == VistaTaskDialogIcon.Error ? MessageBoxImage.Error : MessageBoxImage.None);
        }
    }
}
