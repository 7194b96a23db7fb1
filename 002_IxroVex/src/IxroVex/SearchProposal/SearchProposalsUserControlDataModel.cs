using ManagedInterfaces;

namespace IxroVex.SearchProposal
{
    /// <summary>
    /// State of the search box with its proposals.
    /// </summary>
    public class SearchProposalsUserControlDataModel : BindableObject
    {
        private bool isSearchTextEditingEnabled = true;
        public bool IsSearchTextEditingEnabled
        {
            get { return isSearchTextEditingEnabled; }
            set { SetAndNotify(ref isSearchTextEditingEnabled, value, "IsSearchTextEditingEnabled"); }
        }
    }
}
