/*
 * Holds static hooks for opening option dialogs, plus a bindable model of which option pages are
 * shown and which one is current.
 */
using ManagedInterfaces;
using System.Collections.Generic;

namespace IxroVex
{
    public class TormeraOptionsDialogHelper
    {
        public static System.Action NotifyOptionsDialog_PluginsImported;

        public static System.Action<System.Windows.Window> OpenSearchPluginsOptionsDialog;

        /// <summary>
        /// Replaces any opener set earlier; being static, the opener is shared by all callers.
        /// </summary>
        public static void setOptionsDialogOpener(System.Action<EOptionsPages, bool> action)
        {
            dialogOpener = action;
        }

        /// <summary>
        /// Does nothing until setOptionsDialogOpener has supplied an opener, and always passes true
        /// as the second argument.
        /// </summary>
        public static void openOptionsDialog(EOptionsPages page)
        {
            if(dialogOpener != null)
                dialogOpener(page, true);
        }

        static System.Action<EOptionsPages, bool> dialogOpener;
    }

    /// <summary>
    /// Each setter goes through SetAndNotify with a name string that must match the property name
    /// for bindings to refresh.
    /// </summary>
    public class OptionsDataModel : BindableObject
    {
        public ICollection<EOptionsPages> VisiblePages 
        { 
            get { return visiblePages; }
            set { SetAndNotify(ref visiblePages, value, "VisiblePages"); }
        }

        public EOptionsPages CurrentPage
        {
            get { return currentPage; }
            set { SetAndNotify(ref currentPage, value, "CurrentPage"); }
        }
        
        public string CurrentPageHeader
        {
            get { return currentPageHeader; }
            set { SetAndNotify(ref currentPageHeader, value, "CurrentPageHeader"); }
        }
     
        private ICollection<EOptionsPages> visiblePages = new List<EOptionsPages>();
        private EOptionsPages currentPage;
        private string currentPageHeader = string.Empty;
    }

}
