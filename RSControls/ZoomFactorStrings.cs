namespace BelsaTra.RSControls
{
    /// <summary>
    /// One choice of the window zoom offered by the main window (MainWndBase.getZoomFactorList).
    /// </summary>
    public class ZoomFactorStrings
    {
    }
}
