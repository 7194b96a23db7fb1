using System.Collections.Generic;

namespace jData.broadcast
{
    /// <summary>
    /// A view the server sends for a broadcast resource.
    /// </summary>
    public class ListView
    {
        public string basePath;
        public string resource;
        public int revision;
        public bool isBackEnabled;
        public bool isHome;
        /// <summary>Null when the view cannot be pinned.</summary>
        public int? isPinned;
        public List<Label> breadcrumbs;
        /// <summary>
        /// Types that may be dropped on the list; a property, since drop targets are collected
        /// by reflection over the properties ending in "_dropTargetForTypes".
        /// </summary>
        public List<string> data_dropTargetForTypes { get; set; }
    }
}
