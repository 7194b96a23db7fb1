namespace Capture
{
    /// <summary>
    /// The capture features' states as the capture data model exposes them.
    /// </summary>
    public interface ICaptureFeaturesStates
    {
    }
}
