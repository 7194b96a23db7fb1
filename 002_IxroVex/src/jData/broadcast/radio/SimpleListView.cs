using System.Collections.Generic;

namespace jData.broadcast.radio
{
    /// <summary>
    /// A plain list of radio entries.
    /// </summary>
    public class SimpleListView : jData.broadcast.ListView
    {
        public List<ListItem> data;
    }
}
