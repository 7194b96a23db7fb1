namespace SolneTor
{
    /// <summary>
    /// Holds the listener interface of the job state changes.
    /// </summary>
    public class ActivityNotifier
    {
        public interface IStateChangeListener
        {
            void OnActivityStateChanged();
            void OnProcessingStateChanged();
        }
    }
}
