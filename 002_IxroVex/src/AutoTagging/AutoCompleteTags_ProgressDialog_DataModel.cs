using ManagedInterfaces;

namespace AutoTagging
{
    /// <summary>
    /// What the progress dialog shows while the autotagger runs (the file being tagged), and
    /// whether the user stopped the process.
    /// </summary>
    public class AutoCompleteTags_ProgressDialog_DataModel : BindableObject
    {
        public string CurrentFile
        {
            get { return this.currentFile; }
            set { this.SetAndNotify(ref this.currentFile, value, "CurrentFile"); }
        }
        protected string currentFile;

        private volatile bool userStoppedProcess;

        public bool getUserStoppedProcess()
        {
            return userStoppedProcess;
        }

        public void setUserStoppedProcess()
        {
            userStoppedProcess = true;
        }
    }
}
