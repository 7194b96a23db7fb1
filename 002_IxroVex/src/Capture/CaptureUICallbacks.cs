namespace Capture
{
    /// <summary>
    /// The dialogs and windows the capture logic opens, set by the program at start.
    /// </summary>
    public static class CaptureUICallbacks
    {
        public static ShowAskToOpenBrowserDialogDelegate ShowAskToOpenBrowserDialog { get; set; }
        public static ShowNotEnoughRamToStartVideoRecordingDialogDelegate ShowNotEnoughRamToStartVideoRecordingDialog { get; set; }
        public static ShowComputerRunningOnBatteryDialogDelegate ShowComputerRunningOnBatteryDialog { get; set; }
        public static IPickVideoStickerWindowCreator PickVideoStickerWindowCreator { get; set; }
    }
}
