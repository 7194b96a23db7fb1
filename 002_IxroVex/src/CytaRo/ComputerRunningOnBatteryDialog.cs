namespace CytaRo
{
    /// <summary>
    /// Warns that the computer runs on battery; true when the user records anyway.
    /// </summary>
    public class ComputerRunningOnBatteryDialog
    {
        public static bool ShowComputerRunningOnBatteryDialog()
        {
            return PlainDialog.YesNo("Record video", "The computer runs on battery, which can spoil a video recording. Record anyway?");
        }
    }
}
