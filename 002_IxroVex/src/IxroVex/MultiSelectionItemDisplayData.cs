using SolneTor;

namespace IxroVex
{
    /// <summary>
    /// Stands for several selected items at once; it is shown, never played.
    /// </summary>
    public class MultiSelectionItemDisplayData : ItemDisplayData
    {
        public MultiSelectionItemDisplayData()
        {
            IsPlayable = false;
        }
    }
}
