using System;
using System.Windows;
using System.Windows.Input;

namespace BelsaTra.RSControls
{
    /// <summary>
    /// The common base of the program's windows: key presses no control took go to the media-key
    /// handler, so volume and playback keys work in every window.
    /// </summary>
    public class WPFWindow : Window
    {
        /// <summary> Gets the keys; it marks the keys it used as handled. </summary>
        public static Action<KeyEventArgs> MediaKeyHandler { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && MediaKeyHandler != null)
                MediaKeyHandler(e);
        }
    }
}
