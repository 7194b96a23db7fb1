/*
 * A bindable cover entry holding a cover string and its description, each raising a change
 * notification through SetAndNotify. CoverInfoList is an ObservableCollection of these entries,
 * for binding.
 */
namespace MOP
{
    using System.Collections.ObjectModel;

    using ManagedInterfaces;

    using BelsaTra.Utils;

    public class CoverInfo : BindableObject
    {
        #region Fields
        protected string cover;
        protected string description;
        #endregion

        #region Properties
        public string Cover
        {
            get { return cover; }
            set { SetAndNotify(ref cover, value, "Cover"); }
        }
        public string Description
        {
            get { return description; }
            set { SetAndNotify(ref description, value, "Description"); }
        }
        #endregion
    }

    /// <summary>
    /// Adds nothing to ObservableCollection&lt;CoverInfo&gt;; it gives the collection its own type
    /// name.
    /// </summary>
    public class CoverInfoList : ObservableCollection<CoverInfo>
    {
    }
}
