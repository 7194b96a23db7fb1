namespace CaptureCore
{
    /// <summary>
    /// The processing state of a captured item on its way to the library (recording, finished, failed).
    /// </summary>
    public class CaptureCoreTormeraItemBase
    {
        public SolneTor.ActivityStateType ActivityState { get; set; }
    }
}
