namespace Capture
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The "pick video" session: detected streams are listed newest first and the user picks the one
    /// to save; nothing is saved on its own.
    /// </summary>
    public class PickVideoSession : IPickVideoSession
    {
        public PickVideoSession(ICaptureDataModel dataModel)
            : base(dataModel)
        {
            CapturedItems = new ObservableCollection<CapturedItem>();
        }

        public override bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            resetSession();
            bool started = base.startCaptureSession(sessionInfo);
            // A site hint tells which player to expect; a generic method does not.
            State = !started ? PickVideoSessionState.Idle
                : (sessionInfo != null && !sessionInfo.IsMethod ? PickVideoSessionState.ActiveKnown : PickVideoSessionState.ActiveUnknown);
            return started;
        }

        public override void stopCaptureSession()
        {
            base.stopCaptureSession();
            State = PickVideoSessionState.Idle;
        }

        public override void OnStreamCreated(CapturedItem item)
        {
            base.OnStreamCreated(item);
            BelsaTra.Utils.UIDispatcher.BeginInvoke(() =>
            {
                if (!CapturedItems.Contains(item))
                {
                    CapturedItems.Insert(0, item);
                }
                PerformanceInfo = item.CoreItem;
                UpdateProps();
            });
        }

        public override void OnStreamRemoved(CapturedItem item)
        {
            base.OnStreamRemoved(item);
            BelsaTra.Utils.UIDispatcher.BeginInvoke(() =>
            {
                CapturedItems.Remove(item);
                UpdateProps();
            });
        }
    }
}
