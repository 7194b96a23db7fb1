using System.Collections.Generic;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// What a music search asks for; posted as JSON by SearchResultsAPI.
    /// </summary>
    public class SearchRequestData
    {
        public class SearchFlags
        {
            public bool exact;
            public bool localresults;
            public bool onlyknowntracks;
            public bool onlythreeormore;
        }

        public class SearchFilter
        {
            /// <summary>
            /// Created up front so callers can add sources or set flags without a null check first.
            /// </summary>
            public List<string> sources = new List<string>();
            public string text;
            public string audiovideo;
            public SearchFlags flags = new SearchFlags();
        }

        public string resource;
        public string searchKind;
        public string order;
        public int limit;
        public int limitPerSource;
        public List<string> searchSources = new List<string>();
        public bool letsearchasneeded;
        public bool dosearch;
        public string targetSessionId;
        public bool WithTopHits;
        public string target;
        /// <summary>
        /// A filter object is always present, so an unset filter still goes out as an empty object,
        /// not null.
        /// </summary>
        public SearchFilter filter = new SearchFilter();
    }
}
