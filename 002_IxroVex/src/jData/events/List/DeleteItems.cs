using System.Collections.Generic;

namespace jData.events.List
{
    /// <summary>
    /// Ids of removed list entries.
    /// </summary>
    public class DeleteItems : ListAPIEventBase
    {
        public List<int> itemIDList;
    }
}
