namespace CytaRo
{
    /// <summary>
    /// Warns that the memory is short for video recording; true when the user records anyway.
    /// </summary>
    public class NotEnoughRamToStartVideoRecordingDialog
    {
        public static bool ShowNotEnoughRamToStartVideoRecordingDialog()
        {
            return PlainDialog.YesNo("Record video", "The computer has too little free memory for a smooth video recording. Record anyway?");
        }
    }
}
