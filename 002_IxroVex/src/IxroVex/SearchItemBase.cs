/*
 * Display data for a search result, with a bindable IsWished flag that stays false until set.
 */
using SolneTor;
using jData;
using jData.broadcast.podcast;

namespace IxroVex
{
    public class SearchItemBase : ItemDisplayData
    {
        private bool isWished = false;
        public bool IsWished
        {
            get { return isWished; }
            set { SetAndNotify(ref isWished, value, "IsWished"); }
        }
    }
}
