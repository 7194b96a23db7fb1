using IxroVex;

namespace CytaRo
{
    /// <summary>
    /// The program's name, version and machine id.
    /// </summary>
    public class AboutBox
    {
        public static void showAbout()
        {
            PlainDialog.Tell("About Tormera", "Tormera " + TormeraInfo.Instance.TormeraKind + "\nVersion " + TormeraInfo.Instance.AppVersion
                + "\nMachine id " + TormeraInfo.Instance.GetUUID());
        }
    }
}
