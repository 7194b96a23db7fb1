namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// The radio's activity state: RipActive while a stream runs, RipPassive while mass recording
    /// is on.
    /// </summary>
    public class RipActionUpdater
    {
        public bool RipActive { get; set; }

        public bool RipPassive { get; set; }
    }
}
