using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using MOP;

namespace CytaRo
{
    /// <summary>
    /// Lists a file's duplicates (the kept one first) with a box to tick each copy to delete;
    /// Delete applies the choice through the organizer, which removes the ticked copies (and the
    /// ones not kept, when asked).
    /// </summary>
    public class MoDuplicatesDialog
    {
        public static void manageDuplicates(IMoTabBusinessLogic organizer, UVItemViewModel itemVM)
        {
            MoDuplicatesDialogViewModel viewModel = new MoDuplicatesDialogViewModel();
            if (itemVM == null || !organizer.startManagingDuplicates(itemVM, viewModel))
            {
                PlainDialog.Tell("Duplicates", "The file has no duplicates.");
                return;
            }
            PlainDialog dialog = new PlainDialog("Duplicates", "Tick the copies to delete.");
            foreach (UVItemViewModel copy in viewModel.DuplicateFilesViewData.Items.ToList())
            {
                CheckBox delete = dialog.AddCheck(copy.ItemInfo.Path + " (" + copy.ItemInfo.Bitrate + " kbit/s, " + copy.ItemInfo.SongDuration + ")", false);
                delete.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsDuplicateDeleted") { Source = copy });
            }
            CheckBox notKept = dialog.AddCheck("Also delete all copies but the first", viewModel.FinishAction == DuplicatesAction.DeleteInvisible);
            bool apply = dialog.Ask("Delete", "Cancel") == 0;
            viewModel.FinishAction = notKept.IsChecked == true ? DuplicatesAction.DeleteInvisible : DuplicatesAction.ToggleDeleted;
            organizer.finishManagingDuplicates(apply, viewModel);
        }
    }
}
