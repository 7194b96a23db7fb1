using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using MOP;

namespace CytaRo
{
    /// <summary>
    /// Shows the selected file's cover and the covers on offer (the file's own and the images next
    /// to it, or an image file picked); Set writes the chosen one into the selected files.
    /// </summary>
    public class MoCoversDialog
    {
        public static void chooseCover(IMoTabBusinessLogic organizer)
        {
            CoversViewModel covers = new CoversViewModel();
            if (!organizer.getCoversData(covers))
                return;
            PlainDialog dialog = new PlainDialog(covers.Title, covers.MainInstruction);
            Image shown = dialog.Add(null, new Image() { Height = 160, Width = 160, DataContext = covers });
            shown.SetBinding(Image.SourceProperty, "CurrentCover.Cover");
            ListBox offered = dialog.Add("Covers", new ListBox() { ItemsSource = covers.AvailableCovers, DisplayMemberPath = "Description", MaxHeight = 120, SelectedItem = covers.CurrentCover });
            offered.SelectionChanged += (s, e) => covers.CurrentCover = offered.SelectedItem as CoverInfo;
            Button pick = dialog.Add(null, new Button() { Content = "Image file...", HorizontalAlignment = System.Windows.HorizontalAlignment.Left });
            pick.Click += (s, e) =>
            {
                OpenFileDialog file = new OpenFileDialog() { Filter = "Images|*.jpg;*.jpeg;*.png" };
                if (file.ShowDialog() != true)
                    return;
                CoverInfo picked = new CoverInfo() { Cover = file.FileName, Description = System.IO.Path.GetFileName(file.FileName) };
                covers.AvailableCovers.Add(picked);
                offered.SelectedItem = picked;
            };
            if (dialog.Ask("Set cover", "Cancel") == 0 && covers.CurrentCover != null && covers.CurrentCover != covers.OriginalCover)
                organizer.setCover(covers.CurrentCover.Cover);
        }
    }
}
