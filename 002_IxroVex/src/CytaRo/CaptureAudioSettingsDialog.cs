using IxroVex;
using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// The audio recording settings live on the options page of audio recording.
    /// </summary>
    public class CaptureAudioSettingsDialog
    {
        /// <summary>
        /// modal: whether the caller waits until the settings are closed.
        /// </summary>
        public static void Execute(ICaptureAudioConfig config, bool modal)
        {
            Options.OptionsTormeraComponent.Instance().createAndShowNewDialog(EOptionsPages.AudioRecording, modal);
        }
    }
}
