using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// The video recording settings; they are written back only when the user confirms.
    /// </summary>
    public class CaptureVideoSettingsDialog
    {
        public static void Execute(ICaptureVideoConfig config)
        {
            PlainDialog dialog = new PlainDialog("Video recording settings", null);
            System.Windows.Controls.CheckBox vsync = dialog.AddCheck("Analyse audio/video synchronisation", config.VSyncAnalysis);
            if (dialog.Ask("OK", "Cancel") == 0)
                config.VSyncAnalysis = vsync.IsChecked == true;
        }
    }
}
