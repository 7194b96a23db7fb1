using AutoTagging;

namespace CytaRo
{
    /// <summary>
    /// Asks how the found tags are applied to a file that has tags already; one button per method.
    /// </summary>
    public class AutoCompleteTags_SelectApplyTagsMethodDialog
    {
        public static ApplyTagsMethodType selectMethod(AutoCompleteTags_SelectApplyTagsMethodDialog_DataModel dm)
        {
            return EnumChoiceDialog.Choose<ApplyTagsMethodType>("Apply tags", dm.FileName + "\n" + dm.Artist + " - " + dm.Title);
        }
    }
}
