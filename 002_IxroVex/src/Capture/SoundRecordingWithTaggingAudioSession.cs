/*
 * Abstract audio session for the sound-recording-with-tagging method. It fixes that method and the
 * Audio feature in the base constructor, exposes a bindable State and leaves asking for session
 * tags to derived classes.
 */
namespace Capture
{

    using System.Runtime.CompilerServices;

    public abstract class SoundRecordingWithTaggingAudioSession : SoundRecordingAudioSession
    {
        public SoundRecordingWithTaggingAudioSessionState State
        {
            get
            {
                return this.state;
            }

            set
            {
                base.SetAndNotify<SoundRecordingWithTaggingAudioSessionState>(ref this.state, value, "State");
            }
        }

        private SoundRecordingWithTaggingAudioSessionState state;

        public SoundRecordingWithTaggingAudioSession(ICaptureDataModel dataModel) : base(dataModel, CaptureSessionMethod.SoundRecordingWithTagging, CaptureFeature.Audio)
        {

        }

        public abstract PresetTagsResponse AskSetSessionTags();
    }
}
