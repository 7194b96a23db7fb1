using System.Windows.Controls;
using MOP;

namespace CytaRo
{
    /// <summary>
    /// Confirms deleting files from the music organizer, listing the duplicates and playlists the
    /// deletion touches.
    /// </summary>
    public class MoAskDeleteFilesDialog
    {
        public static bool AskDeleteFiles(MoAskDeleteFilesDialogViewModel viewModel)
        {
            PlainDialog dialog = new PlainDialog(viewModel.Title ?? "Delete files", viewModel.MainInstruction);
            if (!string.IsNullOrEmpty(viewModel.DeletedFilesInstruction))
                dialog.AddText(viewModel.DeletedFilesInstruction);
            if (viewModel.HasDuplicates && viewModel.FilesWithDuplicates.Count > 0)
                dialog.Add("Files with duplicates", new ListBox() { ItemsSource = viewModel.FilesWithDuplicates, MaxHeight = 160 });
            if (viewModel.HasPlaylists)
                dialog.Add("Playlists containing the files", new ListBox() { ItemsSource = viewModel.Playlists, MaxHeight = 120 });
            return dialog.Ask(viewModel.BtnDeleteText ?? "Delete", "Cancel") == 0;
        }

        public static void ShowWillDeleteLastDuplicateMsg()
        {
            PlainDialog.Tell("Delete files", "This deletes the last copy of the file; no duplicate of it is left.");
        }
    }
}
