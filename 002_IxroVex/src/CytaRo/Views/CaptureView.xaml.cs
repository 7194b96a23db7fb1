using System;
using System.Windows;
using System.Windows.Controls;
using Capture;
using GlobalPlayer;

namespace CytaRo.Views
{
    /// <summary>
    /// The capture view: starts and stops the capture component's sessions for the source typed
    /// in, and acts on the captured items. The component runs one video and one sound session at a
    /// time for both tabs; the view shows them through the Tag of the element the button names,
    /// and sets it again when a tab shows.
    /// </summary>
    public partial class CaptureView : ResourceDictionary
    {
        private object videoSession, soundSession;

        public CaptureView()
        {
            InitializeComponent();
        }

        private static CaptureTormeraComponent component(object sender)
        {
            return (CaptureTormeraComponent)((FrameworkElement)sender).DataContext;
        }

        private static CaptureSessionInfo sessionInfo(object sender)
        {
            return new CaptureSessionInfo() { SiteSourceKey = ((Button)sender).CommandParameter as string };
        }

        private void Video_Loaded(object sender, RoutedEventArgs e) { ((FrameworkElement)sender).Tag = videoSession; }
        private void Sound_Loaded(object sender, RoutedEventArgs e) { ((FrameworkElement)sender).Tag = soundSession; }

        /// <summary>
        /// A session that could not start (no source, or the feature runs already) shows as none.
        /// </summary>
        private static object show(object sender, object session)
        {
            ((FrameworkElement)((FrameworkElement)sender).Tag).Tag = session;
            return session;
        }

        private void SaveAll_Click(object sender, RoutedEventArgs e) { videoSession = show(sender, component(sender).StartSaveAllSession(sessionInfo(sender))); }
        private void PickVideo_Click(object sender, RoutedEventArgs e) { videoSession = show(sender, component(sender).StartPickVideoSession(sessionInfo(sender))); }
        private void RecordScreenAuto_Click(object sender, RoutedEventArgs e) { videoSession = show(sender, component(sender).StartRecordScreenSession(true, sessionInfo(sender))); }
        private void RecordScreenManual_Click(object sender, RoutedEventArgs e) { videoSession = show(sender, component(sender).StartRecordScreenSession(false, sessionInfo(sender))); }
        private void RecordSound_Click(object sender, RoutedEventArgs e) { soundSession = show(sender, component(sender).StartSoundRecordingWithTaggingSession(sessionInfo(sender))); }

        private void StopVideo_Click(object sender, RoutedEventArgs e)
        {
            component(sender).StopVideoSession();
            videoSession = show(sender, null);
        }

        private void StopSound_Click(object sender, RoutedEventArgs e)
        {
            component(sender).StopAudioSession();
            soundSession = show(sender, null);
        }

        private static CapturedItem item(object sender)
        {
            return (CapturedItem)((FrameworkElement)sender).DataContext;
        }

        /// <summary>
        /// The user is asked whether to keep or delete what was recorded.
        /// </summary>
        private void StopItem_Click(object sender, RoutedEventArgs e)
        {
            CaptureTormeraComponent.Instance().StopOrFinalizeItem(item(sender), IntPtr.Zero);
        }

        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            CaptureTormeraComponent.Instance().doAction(item(sender), CapturedItemAction.Cancel);
        }

        private void OpenItem_Click(object sender, RoutedEventArgs e)
        {
            ((ICustomLivePlayer)CaptureTormeraComponent.Instance()).PlayItem(item(sender));
        }
    }
}
