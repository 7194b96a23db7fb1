using System.Collections.Generic;

namespace jData.events.Search
{
    /// <summary>
    /// Asks the client to search with its plugins.
    /// </summary>
    public class DoSearch : TormeraAPIEventBase
    {
        public string searchId;
        public string searchString;
        public List<string> plugins;
        public int maximumSearchDuration;
        public int maximumNumberOfResultPagesToVisit;
    }
}
