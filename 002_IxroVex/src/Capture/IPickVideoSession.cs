/*
 * Video session for the pick-video capture method that keeps a collection of captured items and
 * derives UI flags from it. Starting a session turns off automatic video download before the base
 * start runs. resetSession empties the collection and marks the session as waiting. UpdateProps
 * then recomputes HasItems, WaitingForItems, HasOneItem, HasManyItems and FrontItem from the
 * collection's count.
 */
namespace Capture
{
    using System.Collections.ObjectModel;

    using BelsaTra.Utils;

    public abstract class IPickVideoSession : VideoSession
    {
        public IPickVideoSession(ICaptureDataModel dataModel)
			: base(dataModel, CaptureSessionMethod.PickVideo, CaptureFeature.Video)
        {
            // The collection starts null, and a derived class must assign it before resetSession
            // or UpdateProps run, since both read it.
            CapturedItems = null;
        }

        #region CaptureSession
        public override bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            dataModel.VideoDataModel.setAutoDownloadVideo(false);
            
            return base.startCaptureSession(sessionInfo);
        }
        #endregion

        #region Items

        public ObservableCollection<CapturedItem> CapturedItems { get; protected set; }

        #endregion

        #region Properties
        public void resetSession()
        {
            CapturedItems.Clear();
            // Set before UpdateProps so an empty collection leaves the session waiting; any item
            // clears it.
            WaitingForItems = true;

            UpdateProps();
        }

        protected void UpdateProps()
        {
            HasItems = CapturedItems.Count > 0;
            // Waiting can only switch off here: once an item has arrived, it stays false until
            // resetSession. Example: two items give HasItems true, WaitingForItems false,
            // HasManyItems true and FrontItem the first item.
            WaitingForItems = WaitingForItems && !HasItems;

            HasOneItem = CapturedItems.Count == 1;
            HasManyItems = CapturedItems.Count > 1;

            FrontItem = HasItems ? CapturedItems[0] : null;
        }

        #region State
        public PickVideoSessionState State
        {
            get { return state; }
            protected set { SetAndNotify<PickVideoSessionState>(ref state, value, "State"); }
        }
        private PickVideoSessionState state;
        #endregion

        #region UI
        public bool HasOneItem
        {
            get
            {
                return hasOneItem;
            }
            set
            {
                SetAndNotify<bool>(ref hasOneItem, value, "HasOneItem");
            }
        }
        private bool hasOneItem = false;

        public bool HasManyItems
        {
            get
            {
                return hasManyItems;
            }
            set
            {
                SetAndNotify<bool>(ref hasManyItems, value, "HasManyItems");
            }
        }
        private bool hasManyItems = false;




        public CapturedItem FrontItem
        {
            get
            {
                return frontItem;
            }
            set
            {
                SetAndNotify(ref frontItem, value, "FrontItem");
            }
        }
        private CapturedItem frontItem;
        #endregion
        #endregion
    }
}
