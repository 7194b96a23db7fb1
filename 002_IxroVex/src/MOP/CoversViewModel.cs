/*
 * A bindable view model for choosing a cover. It holds a title, an instruction text, the original
 * and the current CoverInfo, and a list of available covers. Title, MainInstruction and
 * CurrentCover raise change notifications.
 */
namespace MOP
{
    using ManagedInterfaces;
    using BelsaTra.Utils;

    public class CoversViewModel : BindableObject
    {
        #region Fields

        protected string title;
        protected string mainInstruction;
        protected CoverInfo currentCover;
        #endregion

        #region Properties
        public string Title
        {
            get { return title; }
            set { SetAndNotify(ref title, value, "Title"); }
        }
        public string MainInstruction
        {
            get { return mainInstruction; }
            set { SetAndNotify(ref mainInstruction, value, "MainInstruction"); }
        }
        
        /// <summary>
        /// A plain auto-property, so unlike CurrentCover, assigning it raises no change
        /// notification.
        /// </summary>
        public CoverInfo OriginalCover { get; set; }

        public CoverInfo CurrentCover 
        {
            get { return currentCover; }
            set { SetAndNotify(ref currentCover, value, "CurrentCover"); }
        }

        /// <summary>
        /// Created once and exposed without a setter, so bindings always see the same list
        /// instance; callers change its contents rather than replacing it.
        /// </summary>
        protected CoverInfoList availableCovers = new CoverInfoList();
        public CoverInfoList AvailableCovers
        {
            get { return availableCovers; }
        }
        #endregion
    }
}
