using AutoTagging;

namespace CytaRo
{
    /// <summary>
    /// Shows the tags found online for a file and asks how to use them.
    /// </summary>
    public class AutoCompleteTags_NewTagsDialog
    {
        public static UseSingleFileResultType showNewTags(AutoCompleteTags_NewTagsDialog_DataModel dm)
        {
            return EnumChoiceDialog.Choose<UseSingleFileResultType>("New tags", dm.FileName + "\n" + dm.Artist + " - " + dm.Title);
        }
    }
}
