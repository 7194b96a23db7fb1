using AutoTagging;

namespace CytaRo
{
    /// <summary>
    /// Lets the user correct artist and title (shown from the data model) before searching the
    /// tags again; true when the search is to run.
    /// </summary>
    public class AutoCompleteTags_ManualTagsSearchDialog
    {
        public static bool getArtistAndTitle(AutoCompleteTags_ManualTagsSearchDialog_DataModel dm)
        {
            PlainDialog dialog = new PlainDialog("Search tags", dm.FileName);
            System.Windows.Controls.TextBox artist = dialog.AddField("Artist", dm.Artist);
            System.Windows.Controls.TextBox title = dialog.AddField("Title", dm.Title);
            if (dialog.Ask("Search", "Cancel") != 0)
                return false;
            dm.Artist = artist.Text;
            dm.Title = title.Text;
            return true;
        }
    }
}
