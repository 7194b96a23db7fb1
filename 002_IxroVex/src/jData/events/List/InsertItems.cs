using System.Collections.Generic;

namespace jData.events.List
{
    /// <summary>
    /// Items inserted after an entry (at the start when it is null).
    /// </summary>
    public class InsertItems : ListAPIEventBase
    {
        public List<ListItem> data;
        public int? predecessorItemID;
    }
}
