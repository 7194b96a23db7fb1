using System;

namespace PluginsManager
{
    /// <summary>
    /// The dialogs the search plugins manager opens, set by the program at start.
    /// </summary>
    public static class PluginsManagerUICallbacks
    {
        /// <summary>
        /// Tells the user which search plugins were imported (their names).
        /// </summary>
        public static Action<string> actionImportPluginInfoDlg;
    }
}
