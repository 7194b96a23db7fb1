/*
 * Base for audio sessions that tie a session to one capture feature of the data model: start turns
 * the feature on and stop turns it off.
 */
namespace Capture
{
    /// <summary>
    /// Base of the sound recording sessions: starts and stops the audio feature on the data model.
    /// </summary>
    public abstract class SoundRecordingAudioSession : SoundRecordingBase
    {
        protected ICaptureDataModel dataModel;

        protected SoundRecordingAudioSession(ICaptureDataModel dataModel, CaptureSessionMethod method, CaptureFeature feature)
            : base(dataModel)
        {
            this.dataModel = dataModel;
            Method = method;
            Feature = feature;
        }

        public CaptureSessionMethod Method { get; private set; }

        public CaptureFeature Feature { get; private set; }

        public CaptureSessionInfo CurrentSessionInfo { get; private set; }

        public bool startCaptureSession(CaptureSessionInfo sessionInfo)
        {
            CurrentSessionInfo = sessionInfo;
            // Cleared before the feature starts, so no item from an earlier run is kept.
            CurrentItem = null;
            // Without session info no site source key is passed; OnStarted runs only when the
            // feature has started.
            if (!dataModel.StartCaptureFeature(Feature, sessionInfo != null ? sessionInfo.SiteSourceKey : null))
            {
                return false;
            }
            OnStarted();
            return true;
        }

        public void stopCaptureSession()
        {
            // Stopping a session that is not active does nothing, so repeated stops are harmless.
            if (IsActive)
            {
                dataModel.StopCaptureFeature(Feature);
                OnStopped();
            }
        }
    }
}
