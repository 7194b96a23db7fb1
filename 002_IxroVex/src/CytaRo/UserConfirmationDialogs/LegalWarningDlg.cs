using ManagedInterfaces;

namespace CytaRo.UserConfirmationDialogs
{
    /// <summary>
    /// The legal warnings asked before music is recorded, wished or saved; true when the user goes
    /// on.
    /// </summary>
    public class LegalWarningDlg
    {
        private const string Title = "Legal notice";

        public static bool SearchMusicRecord(ICommonConfig config)
        {
            return PlainDialog.YesNo(Title, "Record only music you are allowed to copy for your private use. Record the selected tracks?");
        }

        public static bool MusicWishes(ICommonConfig config)
        {
            return PlainDialog.YesNo(Title, "Your wishes are recorded only where you are allowed to copy them for your private use. Go on?");
        }

        public static bool SaveMusic(ICommonConfig config)
        {
            return PlainDialog.YesNo(Title, "Save only music you are allowed to copy for your private use. Save it?");
        }
    }
}
