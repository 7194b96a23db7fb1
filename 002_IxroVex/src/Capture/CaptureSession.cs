namespace Capture
{
    using System;

    /// <summary>
    /// Base of the capture sessions: starts and stops its capture feature on the data model and
    /// receives the events of the streams the backend captures meanwhile.
    /// </summary>
    public abstract class CaptureSession : ManagedInterfaces.BindableObject
    {
        protected ICaptureDataModel dataModel;

        protected CaptureSession(ICaptureDataModel dataModel, CaptureSessionMethod method, CaptureFeature feature)
        {
            this.dataModel = dataModel;
            Method = method;
            Feature = feature;
        }

        public CaptureSessionMethod Method { get; private set; }

        public CaptureFeature Feature { get; private set; }

        public CaptureSessionInfo CurrentSessionInfo { get; set; }

        public DateTime SessionStartedTime { get; private set; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Returns false when the data model could not start the feature.
        /// </summary>
        public virtual bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            SessionStartedTime = DateTime.Now;
            IsActive = dataModel.StartCaptureFeature(Feature, sessionInfo != null ? sessionInfo.SiteSourceKey : null);
            return IsActive;
        }

        public virtual void stopCaptureSession()
        {
            if (IsActive)
            {
                IsActive = false;
                dataModel.StopCaptureFeature(Feature);
            }
        }

        public virtual void OnStreamCreated(CapturedItem item)
        {
        }

        public virtual void OnStreamStarted(CapturedItem item)
        {
        }

        /// <summary>
        /// The stream's recording ended (its file is complete or the recording failed).
        /// </summary>
        public virtual void OnStreamFinished(CapturedItem item)
        {
        }

        public virtual void OnStreamRemoved(CapturedItem item)
        {
        }
    }
}
