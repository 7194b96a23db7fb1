using IxroVex;

namespace CytaRo.UserConfirmationDialogs
{
    /// <summary>
    /// Tells which search plugins were imported and offers their options page.
    /// </summary>
    public class ImportPluginInfoDlg
    {
        public static void ImportPluginInfo(string pluginNames)
        {
            PlainDialog dialog = new PlainDialog("Search plugins", "Imported search plugins: " + pluginNames);
            if (dialog.Ask("Show plugins", "Close") == 0 && TormeraOptionsDialogHelper.OpenSearchPluginsOptionsDialog != null)
                TormeraOptionsDialogHelper.OpenSearchPluginsOptionsDialog(dialog.Owner);
            else if (TormeraOptionsDialogHelper.NotifyOptionsDialog_PluginsImported != null)
                TormeraOptionsDialogHelper.NotifyOptionsDialog_PluginsImported();
        }
    }
}
