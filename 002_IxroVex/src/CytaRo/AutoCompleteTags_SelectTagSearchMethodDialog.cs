using AutoTagging;

namespace CytaRo
{
    /// <summary>
    /// Asks how the tags of a file are searched; one button per search method.
    /// </summary>
    public class AutoCompleteTags_SelectTagSearchMethodDialog
    {
        public static TagsSearchMethodType selectMethod(AutoCompleteTags_SelectTagSearchMethodDialog_DataModel dm)
        {
            return EnumChoiceDialog.Choose<TagsSearchMethodType>("Tags search", dm.FileName);
        }
    }
}
