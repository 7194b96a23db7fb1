using System.Windows;
using System.Windows.Controls;
using Capture;

namespace CytaRo
{
    /// <summary>
    /// The sticker of a video recording: the recorded item, a save button and the auto-hide and
    /// attach switches; the sticker hears when the window closes.
    /// </summary>
    public class PickVideoStickerWindow : Window, IPickVideoStickerWindow
    {
        private readonly IPickVideoSticker sticker;

        public PickVideoStickerWindow(IPickVideoSticker sticker)
        {
            this.sticker = sticker;
            Title = "Video recording";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            Topmost = true;
            ShowInTaskbar = false;

            StackPanel panel = new StackPanel() { Margin = new Thickness(8) };
            panel.Children.Add(new ContentControl() { Content = sticker.FrontItem });
            Button save = new Button() { Content = "Save", IsEnabled = sticker.FrontItem != null && sticker.ItemSaver != null, Margin = new Thickness(0, 6, 0, 6) };
            save.Click += (s, e) => save.IsEnabled = !sticker.ItemSaver.SaveItem(sticker.FrontItem);
            panel.Children.Add(save);
            CheckBox autoHide = new CheckBox() { Content = "Hide automatically", IsChecked = sticker.IsAutoHidden, IsEnabled = sticker.HasAutoHide };
            autoHide.Click += (s, e) => sticker.IsAutoHidden = autoHide.IsChecked == true;
            panel.Children.Add(autoHide);
            CheckBox attached = new CheckBox() { Content = "Attach to the video", IsChecked = sticker.IsAttached };
            attached.Click += (s, e) => sticker.IsAttached = attached.IsChecked == true;
            panel.Children.Add(attached);
            Content = panel;
            Closed += (s, e) => sticker.onVideoStickerWindowClosed();
        }

        public void OpenWindow()
        {
            Show();
        }

        public void CloseWindow()
        {
            Close();
        }
    }
}
