using System;
using System.Windows;
using IxroVex;

namespace CytaRo
{
    /// <summary>
    /// Opens the options dialog for the rest of the program (TormeraOptionsDialogHelper) through
    /// the options component's dialog maker.
    /// </summary>
    public class OptionsDialogOpener
    {
        private readonly Action<EOptionsPages, bool> createAndShowNewDialog;

        public OptionsDialogOpener(Action<EOptionsPages, bool> createAndShowNewDialog)
        {
            this.createAndShowNewDialog = createAndShowNewDialog;
        }

        public void openDialog(EOptionsPages page, bool modal)
        {
            createAndShowNewDialog(page, modal);
        }

        /// <summary>
        /// After plugins were imported the dialog shows the search plugins page.
        /// </summary>
        public void onPluginsImportedNotification()
        {
            createAndShowNewDialog(EOptionsPages.SearchPlugins, false);
        }

        /// <summary>
        /// The owner window is the one asking; the dialog opens over the main window.
        /// </summary>
        public void openPluginsDialog(Window owner)
        {
            createAndShowNewDialog(EOptionsPages.SearchPlugins, true);
        }
    }
}
