namespace Capture
{
    /// <summary>
    /// The "save all" session: every stream is listed (newest first, at most five) and saved; a
    /// finished item stays listed for finishedItemAgeingSec seconds, then leaves the list.
    /// </summary>
    public class SaveAllVideoSession : ISaveAllVideoSession
    {
        private AgeingCapturedItemCollection finishedItems;

        public SaveAllVideoSession(ICaptureDataModel dataModel, int finishedItemAgeingSec)
            : base(dataModel)
        {
            finishedItems = new AgeingCapturedItemCollection(finishedItemAgeingSec);
            finishedItems.ItemRemoved += DelayedRemoveItem;
        }

        public override void OnStreamFinished(CapturedItem item)
        {
            base.OnStreamFinished(item);
            finishedItems.Add(item);
        }

        public override void stopCaptureSession()
        {
            finishedItems.Cleanup();
            base.stopCaptureSession();
        }
    }
}
