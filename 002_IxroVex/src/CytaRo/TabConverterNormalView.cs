using System.Windows.Controls;
using IxroVex;

namespace CytaRo
{
    /// <summary>
    /// The converter tab's view; the encoding profile is chosen on the options page of the
    /// conversion.
    /// </summary>
    public class TabConverterNormalView : UserControl
    {
        public static void ChangeEncodingProfileDialog()
        {
            TormeraOptionsDialogHelper.openOptionsDialog(EOptionsPages.ConvertProcess);
        }
    }
}
