using System.Collections.Generic;

namespace jData.events.List
{
    /// <summary>
    /// Items that replace the list entries of the same ids.
    /// </summary>
    public class ReplaceItems : ListAPIEventBase
    {
        public List<ListItem> data;
    }
}
