namespace CytaRo
{
    /// <summary>
    /// Video recording needs the video playing in a browser; true when the user wants it opened.
    /// </summary>
    public class AskToOpenBrowserDlg
    {
        public static bool ShowAskOpenBrowserDialog()
        {
            return PlainDialog.YesNo("Record video", "Open the browser to play the video that is to be recorded?");
        }
    }
}
