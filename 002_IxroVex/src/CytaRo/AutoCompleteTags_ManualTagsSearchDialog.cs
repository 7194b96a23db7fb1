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
            PlainDialog dialog = new PlainDialog("Search tags", "Search the tags with this artist and title?");
            dialog.Add(null, new System.Windows.Controls.ContentControl() { Content = dm });
            return dialog.Ask("Search", "Cancel") == 0;
        }
    }
}
