using System.Collections.ObjectModel;
using SolneTor;

namespace DVDRip
{
    /// <summary>
    /// What the DVD tab shows: one item per disc found in the drives.
    /// </summary>
    public class DVDRipDataModel
    {
        public ObservableCollection<DvdRipperDisplayItem> Items { get; private set; }

        public DVDRipDataModel()
        {
            Items = new ObservableCollection<DvdRipperDisplayItem>();
        }
    }
}
